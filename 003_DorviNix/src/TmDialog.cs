/*
 * Implements IDialog by forwarding progress bar calls to the static TBProgressBar, and messages to
 * the platform MessageBox or to a shared toast.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using LanroVik.Controls;
using LanroVik.MVVM.Contracts;

namespace DorviNix
{
    public class TmDialog : IDialog
    {
        public void HideProgressBar()
        {
            LanroVik.Controls.TBProgressBar.Hide();
        }

        /// <summary>
        /// Returns true only when the result is OK; with allowCancel false, only an OK button is
        /// offered.
        /// </summary>
        public bool ShowMessage(string title, string message, bool allowCancel)
        {
            return (MessageBox.Show(
                    message,
                     title,
                     allowCancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK)
                == MessageBoxResult.OK);
        }

        public void ShowMessageToast(string message)
        {
            TMMesssageToast.Show(message);
        }

        public void ShowProgressBar()
        {
            LanroVik.Controls.TBProgressBar.Show();
        }

        public void ShowProgressBar(Rect rect)
        {
            LanroVik.Controls.TBProgressBar.ShowInRect(rect);
        }
    }

    public static class TMMesssageToast
    {
        /// <summary>
        /// One toast instance serves every call, and each Show overwrites its Message before
        /// showing it.
        /// </summary>
        private static LanroVik.Controls.TBToast _tbToast = new LanroVik.Controls.TBToast();

        public static void Show(string message)
        {
            _tbToast.Message = message;
            _tbToast.Show();
        }
    }
}
