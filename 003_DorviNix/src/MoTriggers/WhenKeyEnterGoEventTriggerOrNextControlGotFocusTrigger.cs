/*
 * Moves focus on from the associated control or raises OnOkKeyEnterClick, depending on the bound
 * value. When the binding changes to true, the control named by NextControlName on the current
 * page takes focus. On every non-null binding change the KeyDown handler is hooked again. On Enter
 * with a true binding, a single WhenKeyEnterNextControlGotFocusBehavior instance is added to the
 * control's behaviors. On Enter with a false binding, OnOkKeyEnterClick is raised.
 */
using System;
using System.Linq;
using Microsoft.Expression.Interactivity.Core;
using System.Windows;
using DorviNix.MisaTo.MoBehaviors;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace DorviNix.MoTriggers
{
    public class WhenKeyEnterGoEventTriggerOrNextControlGotFocusTrigger : PropertyChangedTrigger
    {
        public static readonly DependencyProperty NextControlNameProperty = DependencyProperty.Register("NextControlName", typeof(string),
            typeof(WhenKeyEnterGoEventTriggerOrNextControlGotFocusTrigger), new PropertyMetadata(null));

        /// <summary>
        /// 命名
        /// </summary>
        public string NextControlName
        {
            get { return GetValue(NextControlNameProperty) as string; }
            set { SetValue(NextControlNameProperty, value); }
        }
        private WhenKeyEnterNextControlGotFocusBehavior newBehavior;
        protected override void OnAttached()
        {
            base.OnAttached();
            newBehavior = new WhenKeyEnterNextControlGotFocusBehavior();
            // NextControlName is copied once at attach time, so later changes to the property do
            // not reach the behavior.
            newBehavior.NextControlName = this.NextControlName;
        }

        public event RoutedEventHandler OnOkKeyEnterClick;
        protected override void EvaluateBindingChange(object args)
        {
            base.EvaluateBindingChange(args);
            if (this.Binding != null)
            {
                if (Convert.ToBoolean(this.Binding))
                {
                    PhoneApplicationPage page = (App.Current.RootVisual as PhoneApplicationFrame).Content as PhoneApplicationPage;
                    if (page != null)
                    {
                        Control nextControl = page.FindName(this.NextControlName) as Control;
                        if (nextControl != null)
                        {
                            nextControl.Focus();
                        }
                    }
                }

                (this.AssociatedObject as Control).KeyDown -= WhenKeyEnterGoEventTriggerOrNextControlGotFocusTrigger_KeyDown;
                (this.AssociatedObject as Control).KeyDown += WhenKeyEnterGoEventTriggerOrNextControlGotFocusTrigger_KeyDown;
            }

        }

        private void WhenKeyEnterGoEventTriggerOrNextControlGotFocusTrigger_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var type = Convert.ToBoolean(this.Binding);
                if (type)
                {
                    // The same behavior instance is reused, so the Contains check stops it from
                    // being attached twice. Once added, it stays attached.
                    if (Interaction.GetBehaviors(this.AssociatedObject).Contains(newBehavior))
                    {
                        return;
                    }
                    Interaction.GetBehaviors(this.AssociatedObject).Add(newBehavior);
                }
                else
                {
                    if (OnOkKeyEnterClick != null)
                    {
                        // Handlers receive null for both the sender and the event args, so they
                        // must not read either.
                        OnOkKeyEnterClick(null, null);
                    }
                }
            }
        }
    }
}
