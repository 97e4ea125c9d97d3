/*
 * Reads the app's root PhoneApplicationFrame to get the page shown now, check whether a given page
 * is that page, and count the back stack.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Controls;

namespace LanroVik.Navigation {
    public static class TBPageHelper {
        /// <summary>
        /// This throws ArgumentException when the root frame's content is not a CalleVikPage.
        /// </summary>
        public static CalleVikPage GetCurrentPage()
        {
            // If the root visual is not a PhoneApplicationFrame, GetRootFrame returns null and
            // reading Content throws NullReferenceException.
            PhoneApplicationFrame currentFrame = GetRootFrame();
            if (currentFrame.Content is CalleVikPage)
            {
                return currentFrame.Content as CalleVikPage;
            }
            throw new ArgumentException("GetCurrentPage have error...");
        }

        public static PhoneApplicationFrame GetRootFrame()
        {
            // The as cast returns null rather than throwing when the root visual is not a frame.
            return Application.Current.RootVisual as PhoneApplicationFrame;
        }


        /// <summary>
        /// This compares references and inherits GetCurrentPage's throw, so it throws instead of
        /// returning false when the frame shows a page that is not a CalleVikPage.
        /// </summary>
        public static bool IsActivity(this CalleVikPage page)
        {
            if (GetCurrentPage() == page)
            {
                return true;
            }
            return false;
        }

        public static int GetPageStackCount()
        {
            PhoneApplicationFrame frame = GetRootFrame();

            // The LINQ Count enumerates the back stack, which holds the earlier entries and not
            // the page shown now.
            return frame.BackStack.Count();
        }
    } 
}
