using System.Windows;

namespace LanroVik.MVVM.Contracts
{
    /// <summary>
    /// View models receive this through IViewModel.Dialog, so they can show messages and progress
    /// without touching page controls.
    /// </summary>
    public interface IDialog
    {
        #region Methods

        /// <summary>
        /// Shows a message in a dialog box.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="allowCancel">if set to <c>true</c> [allow cancel].</param>
        bool ShowMessage(string title, string message, bool allowCancel);

        /// <summary>
        /// Shows a toast with specific message.
        /// </summary>
        /// <param name="message">The message.</param>
        void ShowMessageToast(string message);

        /// <summary>
        /// The Rect sets where the progress bar is drawn. The parameterless overload leaves
        /// placement to the implementation.
        /// </summary>
        void ShowProgressBar(Rect rect);

        void ShowProgressBar();

        /// <summary>
        /// Closes the progress bar opened by either ShowProgressBar overload.
        /// </summary>
        void HideProgressBar();

        #endregion
    }
}
