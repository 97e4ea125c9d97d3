/*
 * A TextBox with a watermark. It shows HintContent through the DisplayHintContent and
 * HideHintContent visual states of its own default style. The hint appears only when the box loses
 * focus with empty text. Gaining focus, loading with text, or text becoming non-empty hides it.
 * Clearing the text does not bring the hint back until the next lost focus.
 */
using System.Windows;
using System.Windows.Controls;

namespace DorviNix.MoControls
{
    /// <summary>
    /// 带提示（水印）的TextBox
    /// </summary>
    public class MoHintTextBox : MoTextBox
    {
        public MoHintTextBox()
        {
            //重新设置样式模板范围为本身
            this.DefaultStyleKey = typeof(MoHintTextBox);
            // The load check covers text that is already present when the control loads, such as
            // an initial bound value.
            this.Loaded += new RoutedEventHandler(MoHintTextBox_Loaded);

            this.TextChanged +=(s,e) =>
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    TryGoToHintContentState(false);
                }
            };
        }

        #region Metheod
        void MoHintTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Text))
            {
                TryGoToHintContentState(false);
            }

        }
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            TryGoToHintContentState(true);
        }
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            TryGoToHintContentState(false);
        }

        /// <summary>
        /// isDisplay only counts when Text is empty: losing focus with Text "abc" still goes to
        /// HideHintContent.
        /// </summary>
        private void TryGoToHintContentState(bool isDisplay)
        {
            if (isDisplay && string.IsNullOrEmpty(Text))
            {
                VisualStateManager.GoToState(this, "DisplayHintContent", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "HideHintContent", true);
            }
        }

        void MoHintTextBox_TextChanged(object s, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Text))
            {
                TryGoToHintContentState(false);
            }
        }

        #endregion

        #region Property
        public static readonly DependencyProperty HintContentPropety =
            DependencyProperty.Register("HintContent", typeof(object), typeof(MoHintTextBox), new PropertyMetadata(null));

        public object HintContent
        {
            get { return (object)GetValue(HintContentPropety); }
            set { SetValue(HintContentPropety, value); }
        }

        #endregion
    }
}
