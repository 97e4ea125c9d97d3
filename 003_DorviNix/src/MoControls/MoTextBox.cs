/*
 * A TextBox that raises EnterKeyDown when Enter is pressed, and TextValueChanged when the text
 * becomes a non-empty value different from the last one reported. Both events pass null args. The
 * key and text handlers are hooked on Loaded.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace DorviNix.MoControls
{
    public class MoTextBox : TextBox
    {
        #region Events
        public event RoutedEventHandler EnterKeyDown;
        public event RoutedEventHandler TextValueChanged;

        #endregion
        public MoTextBox()
        {
            //重新设置样式模板范围为本身
            this.DefaultStyleKey = typeof(MoTextBox);
            this.Loaded += new RoutedEventHandler(MoTextBox_Loaded);
        }

        void MoTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single subscription when Loaded fires more than once.
            this.KeyDown -= MoTextBox_KeyDown;
            this.KeyDown += new KeyEventHandler(MoTextBox_KeyDown);

            this.TextChanged -= MoTextBox_TextChanged;
            this.TextChanged += new TextChangedEventHandler(MoTextBox_TextChanged);
        }

        void MoTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (EnterKeyDown != null)
                    EnterKeyDown(this, null);
            }
        }
        void MoTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is never reported and does not reset UpChangedText. For example, typing
            // "a", clearing it, then typing "a" again raises TextValueChanged only once.
            if (!string.IsNullOrEmpty(Text) && Text != UpChangedText)
            {
                UpChangedText = Text;
                RaiseTextValueChanged();
            }
        }

        private string UpChangedText = "";
        /// <summary>
        /// Public, so callers can raise TextValueChanged directly, skipping the change check above.
        /// </summary>
        public void RaiseTextValueChanged()
        {
            if (TextValueChanged != null)
            {
                TextValueChanged(this, null);
            }
        }

    }
}
