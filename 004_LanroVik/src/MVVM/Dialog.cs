/*
 * Implements IDialog by forwarding to MessageBox, TBMessageToast and TBProgressBar.
 */
using System.Windows;
using LanroVik.Controls;
namespace LanroVik.MVVM
{
    public class Dialog : Contracts.IDialog
    {
        /// <summary>
        /// Returns true only when the result is OK. allowCancel chooses between an OK-only box and
        /// an OK/Cancel box.
        /// </summary>
        public bool ShowMessage(string title, string message, bool allowCancel)
        {
            MessageBoxButton type = allowCancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
            MessageBoxResult result = MessageBox.Show(message, title, type);
            return (result == MessageBoxResult.OK);
        }


        public void ShowMessageToast(string message)
        {
            TBMessageToast.Show(message);    
        }


        public void ShowProgressBar(Rect rect)
        {
            TBProgressBar.ShowInRect(rect);
        }


        public void ShowProgressBar()
        {
            TBProgressBar.Show();
        }


        public void HideProgressBar()
        {
            TBProgressBar.Hide();
        }
    }
}
