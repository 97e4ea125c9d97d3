/*
 * A lazily created single instance maps page-type keys to page URLs in both directions.
 * Registering a key again overwrites its URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanroVik.Navigation
{
    public class PageMapping
    {
        static PageMapping _instance;
        Dictionary<IPageType, string> _pageMapping;

        public static PageMapping GetInstance()
        {
            if (_instance == null)
            {
                _instance = new PageMapping();
            }
            return _instance;
        }


        private PageMapping() 
        { 
            _pageMapping = new Dictionary<IPageType, string>();
        }


        /// <summary>
        /// The entries are scanned with Equals rather than the dictionary's hash lookup. Single
        /// throws when no entry matches.
        /// </summary>
        public string GetUrl(IPageType page)
        {
            return _pageMapping.Single(m => m.Key.Equals(page)).Value;
        }


        public void RegisterPage(IPageType type, string pageUrl)
        {
            _pageMapping[type] = pageUrl;
        }


        public void RegisterPages(Dictionary<IPageType, string> pages)
        {
            foreach (var type in pages.Keys)
            {
                _pageMapping[type] = pages[type];
            }
        }

        /// <summary>
        /// This reverse lookup matches the exact URL string. Single throws when no page, or more
        /// than one page, is registered with that URL.
        /// </summary>
        public IPageType GetPageType(string pageUrl)
        {
            return _pageMapping.Keys.Single(m => _pageMapping[m] == pageUrl);
        }
    }
}
