/*
 * Holds one navigation step: source page, target page, navigation mode and a parameter dictionary,
 * all set once in the constructor and read-only afterwards. GetContextParam returns the context's
 * own dictionary, or null when the context or its dictionary is null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Collections.Generic;


namespace LanroVik.Navigation
{
    public class TBNavigationContext
    {
        public string FromPage
        {
            get;
            private set;
        }

        public string ToPage
        {
            get;
            private set;
        }        
        public NavigationMode NavigationMode
        {
            get;
            private set;
        }

        public Dictionary<string, object> Parameters
        {
            get;
            private set;
        }

        

        public TBNavigationContext(string fromPage, string toPage, NavigationMode mode, Dictionary<string,object> parameters)
        {
            this.FromPage = fromPage;
            this.ToPage = toPage;
            this.NavigationMode = mode;
            
            // The caller's dictionary is stored as given, so later changes made through either
            // reference show in both.
            this.Parameters = parameters;
        }

        /// <summary>
        /// Callers must handle a null result, which comes back both for a null context and for a
        /// context built with null parameters.
        /// </summary>
        public static IDictionary<string, object> GetContextParam(TBNavigationContext context)
        {
            if (context != null && context.Parameters != null )
            {
                if (context.Parameters != null)
                {
                    return context.Parameters;
                }
            }

            return null;

        }
    }
}
