/*
 * Attached properties that make a Control run an IActionCommand<object> when Enter is pressed on
 * it, and keep the control's IsEnabled matched to the command's CanExecute. Setting Command calls
 * CommandChanged, which adds a KeyDown handler and a CanExecuteChanged handler and then sets the
 * starting enabled state. Both handlers read CommandParameter at the moment they fire, so the
 * parameter may be set before or after the command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.ViewModels;

namespace DorviNix.MisaTo.Command
{
    public static class KeyEnterCommand
    {
        public static DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(IActionCommand<object>), typeof(KeyEnterCommand), new PropertyMetadata(null, CommandChanged));
        public static DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(KeyEnterCommand), new PropertyMetadata(null));


        /// <summary>
        /// A target that is not a Control, or a value that is not an IActionCommand&lt;object&gt;
        /// (including null when the command is cleared), returns early and leaves any handlers
        /// added by an earlier call in place.
        /// </summary>
        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Control button = d as Control;
            IActionCommand<object> command = e.NewValue as IActionCommand<object>;

            if (button == null || command == null)
            {
                return;
            }



            button.KeyDown += new KeyEventHandler((object o, KeyEventArgs args) =>
            {
                if (args.Key == Key.Enter)
                {
                    command.Execute(GetCommandParameter((DependencyObject)o));
                }
            });

            command.CanExecuteChanged += new EventHandler((object o, EventArgs args) =>
            {
                button.IsEnabled = command.CanExecute(GetCommandParameter(d));
            });

            // Sets the starting state, because the handler above only runs when the command raises
            // CanExecuteChanged.
            button.IsEnabled = command.CanExecute(GetCommandParameter(d));
        }

        public static IActionCommand<object> GetCommand(DependencyObject obj)
        {
            return obj.GetValue(CommandProperty) as IActionCommand<object>;
        }

        public static void SetCommand(DependencyObject obj, IActionCommand<object> value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }
    }



}
