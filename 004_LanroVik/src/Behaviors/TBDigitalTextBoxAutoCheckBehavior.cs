/*
 * Keeps a TextBox's text parseable as the number kind named by DigitalType, either "double" (the
 * default) or "int". Each text change is parsed; on failure a toast is shown and the text is put
 * back to the last accepted value. Attaching subscribes to TextChanged and detaching unsubscribes.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Controls;
using LanroVik.Controls;

namespace LanroVik.Behaviors
{
    public class TBDigitalTextBoxAutoCheckBehavior : Behavior<TextBox>
    {
        public string DigitalType
        {
            get { return (string)GetValue(DigitalTypeProperty); }
            set { SetValue(DigitalTypeProperty, value); }
        }

        public static readonly DependencyProperty DigitalTypeProperty = DependencyProperty.Register("DigitalType", typeof(string), typeof(TBDigitalTextBoxAutoCheckBehavior), new PropertyMetadata("double", OnDigitalTypeChanged));

        private static void OnDigitalTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }


        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.TextChanged += AssociatedObject_TextChanged;
            
        }

        /// <summary>
        /// Holds the last text that parsed, or empty. Restoring it raises TextChanged again, and
        /// that nested call accepts it, because it parsed before or is empty.
        /// </summary>
        string textPre = "";
        void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text always counts as valid, so the box can be cleared. Any other DigitalType
            // string does no checking. Example with int: "12" is accepted, then "12a" fails
            // int.TryParse, so the text reverts to "12".
            if (DigitalType.Equals("double"))
            {
                double result;
                if (!string.IsNullOrEmpty(AssociatedObject.Text) && !double.TryParse(AssociatedObject.Text,out result))
                {
                    TBMessageToast.Show("您输入的数字格式错误");
                    AssociatedObject.Text = textPre;
                }
                else
                {
                    textPre = AssociatedObject.Text;
                }
            }
            else if (DigitalType.Equals("int"))
            {
                int result;
                if (!string.IsNullOrEmpty(AssociatedObject.Text) && !int.TryParse(AssociatedObject.Text, out result))
                {
                    TBMessageToast.Show("您输入的数字格式错误");
                    AssociatedObject.Text = textPre;
                }
                else
                {
                    textPre = AssociatedObject.Text;
                }
            }
        }


        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.TextChanged -= AssociatedObject_TextChanged;
        }
    }
}
