/*
 * Keeps two text boxes in order on the current page: when the attached box loses focus, it finds
 * the other box by name and compares the two numbers. If the box that should hold the larger value
 * holds the smaller one, the two values are swapped. IsBiggerValue decides whether the attached
 * box is the larger or the smaller one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;

namespace LanroVik.Behaviors {
    public class TextBoxAutoExchangeValueOnLostFocusBehavior : Behavior<TextBox> {
        /// <summary>
        /// The name is looked up again on each LostFocus, so it can point to any TextBox in the
        /// current page's namescope.
        /// </summary>
        public static readonly DependencyProperty OtherTextBoxNameProperty =
            DependencyProperty.Register("OtherTextBoxName", typeof(string), typeof(TextBoxAutoExchangeValueOnLostFocusBehavior), 
            new PropertyMetadata(null,OnOtherTextBoxNameChanged));

        /// <summary>
        /// The default is true, which means the attached box is expected to hold the larger number.
        /// </summary>
        public static readonly DependencyProperty IsBiggerValueProperty =
            DependencyProperty.Register("IsBiggerValue", typeof(bool), typeof(TextBoxAutoExchangeValueOnLostFocusBehavior), new PropertyMetadata(true));

        public string OtherTextBoxName {
            get { return (string)GetValue(OtherTextBoxNameProperty); }
            set { SetValue(OtherTextBoxNameProperty, value); }
        }

        private static void OnOtherTextBoxNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
        }

        public bool IsBiggerValue {
            get { return (bool)GetValue(IsBiggerValueProperty); }
            set { SetValue(IsBiggerValueProperty, value); }
        }

        protected override void OnAttached() {
            base.OnAttached();
            this.AssociatedObject.LostFocus += AssociatedObject_LostFocus;
        }


        /// <summary>
        /// Example: IsBiggerValue is true, the attached box holds "3" and the other holds "7";
        /// because 3 &lt; 7, the boxes are rewritten to "7" and "3". Equal values are left
        /// unchanged.
        /// </summary>
        private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e) {
            TextBox strongTextBox;
            TextBox weakTextBox = null;
            // A null name, a non-PhoneApplicationPage content, or a missing or non-TextBox element
            // leaves weakTextBox null, and the handler then returns below.
            if (OtherTextBoxName != null) {
                PhoneApplicationPage phoneApplicationPage = ((PhoneApplicationFrame)Application.Current.RootVisual).Content as PhoneApplicationPage;
                if (phoneApplicationPage != null) {
                    var otherTextBox = phoneApplicationPage.FindName(this.OtherTextBoxName);
                    if (otherTextBox != null && otherTextBox is TextBox) {
                        weakTextBox = otherTextBox as TextBox;
                    }
                }
            }

            // strongTextBox should end up with the larger value and weakTextBox1 with the smaller,
            // whichever of them the behaviour is attached to.
            strongTextBox = IsBiggerValue ? AssociatedObject : weakTextBox;

            TextBox weakTextBox1 = IsBiggerValue ? weakTextBox : AssociatedObject;

            if (strongTextBox == null || weakTextBox1 == null) {
                return;
            }

            // If either box is blank or whitespace, nothing is compared, so a half-filled pair is
            // never changed.
            bool isStrongNull = strongTextBox.Text.Trim().Equals("");
            bool isWeakNull = weakTextBox1.Text.Trim().Equals("");
            if (!isStrongNull && !isWeakNull) {
                double strongValue;
                double weakValue;
                // Any text that double.TryParse rejects, using the current culture, stops the
                // check without touching either box.
                if (!double.TryParse(strongTextBox.Text, out strongValue) || !double.TryParse(weakTextBox1.Text, out weakValue)) {
                    return;
                }
                if (strongValue < weakValue) {
                    double theTemporaryValue = strongValue;
                    strongValue = weakValue;
                    weakValue = theTemporaryValue;


                    // The swapped numbers are written back with ToString, so text such as "07"
                    // comes back as "7".
                    strongTextBox.Text = strongValue.ToString();
                    weakTextBox1.Text = weakValue.ToString();
                }
            }
        }

        /// <summary>
        /// The handler is removed on detach so the TextBox no longer runs this check after the
        /// behaviour is gone.
        /// </summary>
        protected override void OnDetaching() {
            base.OnDetaching();
            this.AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
        }




    }
}
