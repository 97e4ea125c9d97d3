/*
 * Static front end to one shared TBToast. Show sets its message and displays it, ignoring null or
 * empty text, and Hide forces it away.
 */
using System.Windows.Controls;

using LanroVik.Core;
using LanroVik.Controls;

namespace LanroVik.Controls
{
    public sealed class TBMessageToast
    {
        private static TBToast tbToast = new TBToast();

        public static void Show(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {

                tbToast.Message = message;

                tbToast.Show();

            }
        }

        public static void Hide()
        {

            tbToast.ForceHide();

        }
    }
}
