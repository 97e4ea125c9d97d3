/*
 * A TextBox whose template shows a hint while the text is empty and the box is unfocused, and a
 * clear button while the box is focused and has text. Loaded, focus changes, HintContent changes
 * and every Text change route through two helpers that pick states in the HintContentStates and
 * ClearContentStates groups from the current text. IsFocused, set by the focus overrides, decides
 * which group a text change refreshes.
 */
using System;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using LanroVik.Core;

namespace LanroVik.Controls
{
    [TemplateVisualState(Name = "ClearContentHidden", GroupName = "ClearContentStates")]
    [TemplateVisualState(Name = "ClearContentVisible", GroupName = "ClearContentStates")]
    [TemplateVisualState(Name = "HintContentVisible", GroupName = "HintContentStates")]
    [TemplateVisualState(Name = "HintContentHidden", GroupName = "HintContentStates")]
    public class TBTextBox:TextBox
    {
        public object HintContent
        {
            get { return (object)GetValue(HintContentProperty); }
            set { SetValue(HintContentProperty, value); }
        }

        /// <summary>
        /// Changing the hint asks for it to be shown, so it still stays hidden while the box holds
        /// text.
        /// </summary>
        public static readonly DependencyProperty HintContentProperty = DependencyProperty.Register("HintContent", typeof(object), typeof(TBTextBox), new PropertyMetadata(null, OnHintContentPropertyChanged));

        private static void OnHintContentPropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
            var tbBox = theTarget as TBTextBox;
            tbBox.GoToHintContentVisualState(true);
        }


        public object ClearButtonContent
        {
            get { return (object)GetValue(ClearButtonContentProperty); }
            set { SetValue(ClearButtonContentProperty, value); }
        }

        public static readonly DependencyProperty ClearButtonContentProperty = DependencyProperty.Register("ClearButtonContent", typeof(object), typeof(TBTextBox), new PropertyMetadata(null, OnClearButtonContentPropertyChanged));

        private static void OnClearButtonContentPropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
            
        }

        public TBTextBox()
        {
            DefaultStyleKey = typeof(TBTextBox);
            this.Loaded += TBTextBox_Loaded;
            // Watching the Text property from construction means every change of Text, whether
            // typed or assigned in code, re-runs the state logic.
            TBPropertyValueChangedNotify notify = TBPropertyValueChangedNotify.Create("Text", this);
            notify.PropertyValueChanged += CalleVikPage_PropertyValueChanged;
        }

        /// <summary>
        /// While focused, only the clear button is refreshed: it appears once there is text and
        /// hides when the text is emptied. While unfocused, only the hint is refreshed.
        /// </summary>
        void CalleVikPage_PropertyValueChanged(DependencyObject d, PropertyValueChangedEventArgs e)
        {
            if (IsFocused)
            {
                GoToClearContentVisualState(true);
            }
            else
            {
                GoToHintContentVisualState(true);
            }
        }


        bool IsFocused;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ContentControl clearButton = GetTemplateChild("ClearButton") as ContentControl;
            if (clearButton != null)
            {
                // Content already supplied by the template is kept. Otherwise a 48-wide icon from
                // the assembly's resources is used.
                if (clearButton.Content == null)
                {
                    clearButton.Content = new System.Windows.Controls.Image() { Width = 48, Stretch = System.Windows.Media.Stretch.None, Source = new BitmapImage(new Uri("/LanroVik;component/Resource/ClearIcon.png", UriKind.RelativeOrAbsolute)) };
                }
                clearButton.MouseLeftButtonDown += clearButton_MouseLeftButtonDown;
            }
        }

        void clearButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Assigning empty text fires the Text watcher. If the box is still focused this hides
            // the clear button; otherwise the hint reappears.
            Text = "";
        }


        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            IsFocused = false;
            GoToHintContentVisualState(true);
            GoToClearContentVisualState(false);
        }


        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            IsFocused = true;
            GoToHintContentVisualState(false);
            GoToClearContentVisualState(true);
        }

        void TBTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            GoToHintContentVisualState(true);
            GoToClearContentVisualState(false);
        }

         /// <summary>
         /// When asked to display, empty text gives HintContentVisible and any text gives
         /// HintContentHidden; false always hides it. Example: an unfocused box with "" shows the
         /// hint, while "a" hides it.
         /// </summary>
         private void GoToHintContentVisualState(bool isHintContentDisplayed)
        {
            if (isHintContentDisplayed)
            {
                if (string.IsNullOrEmpty(this.Text))
                {
                    VisualStateManager.GoToState(this, "HintContentVisible", true);
                }
                else
                {
                    VisualStateManager.GoToState(this, "HintContentHidden", true);
                }
            }
            else
            {
                VisualStateManager.GoToState(this, "HintContentHidden", true);
            }
        }


         /// <summary>
         /// Mirror of the hint helper with the text test inverted. True shows the clear button only
         /// when text exists; false always hides it.
         /// </summary>
         private void GoToClearContentVisualState(bool isClearContentDisplayed)
         {
             if (isClearContentDisplayed)
             {
                 if (!string.IsNullOrEmpty(this.Text))
                 {
                     VisualStateManager.GoToState(this, "ClearContentVisible", true);
                 }
                 else
                 {
                     VisualStateManager.GoToState(this, "ClearContentHidden", true);
                 }
             }
             else
             {
                 VisualStateManager.GoToState(this, "ClearContentHidden", true);
             }
         }

    }
}
