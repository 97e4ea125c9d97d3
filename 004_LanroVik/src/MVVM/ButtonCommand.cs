/*
 * Connects a ButtonBase to an IActionCommand<object> through attached Command and CommandParameter
 * properties. When Command changes, the previous Click handler, kept in the private ClickHandler
 * attached property, is removed. A new handler is then added that executes the command with the
 * button's CommandParameter as read at click time. IsEnabled follows the command's CanExecute both
 * at assignment and on each CanExecuteChanged.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using LanroVik.MVVM.Contracts;

namespace LanroVik.MVVM
{
    public static class ButtonCommand
    {
        public static DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(IActionCommand<object>), typeof(ButtonCommand), new PropertyMetadata(null, CommandChanged));

        public static DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(ButtonCommand), null);

        /// <summary>
        /// Stores the Click delegate added for the current command, so the next change of Command
        /// can unsubscribe exactly that delegate.
        /// </summary>
        private static DependencyProperty ClickHandlerProperty = DependencyProperty.RegisterAttached("ClickHandler", typeof(RoutedEventHandler), typeof(ButtonCommand), null);

        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonBase button = d as ButtonBase;
            IActionCommand<object> command = e.NewValue as IActionCommand<object>;
            if (button != null)
            {
                RoutedEventHandler oldClick = button.GetValue(ClickHandlerProperty) as RoutedEventHandler;
                if (oldClick != null)
                {
                    button.Click -= oldClick;
                }
            }
            // A null command on a button only removes the old handler and leaves IsEnabled as it
            // was; any object that is not a ButtonBase is ignored.
            if (button == null || command == null)
            {
                return;
            }

            RoutedEventHandler click = (o, args) =>
            {
                command.Execute(GetCommandParameter((DependencyObject)o));
            };
            button.Click += click;
            button.SetValue(ClickHandlerProperty, click);

            // This subscription is never removed, so the handler first checks that the command is
            // still the button's current one before it touches IsEnabled.
            command.CanExecuteChanged += (o, args) =>
            {
                if (GetCommand(button) != command)
                {
                    return;
                }
                button.IsEnabled = command.CanExecute(GetCommandParameter(d));
            };

            // CanExecute is evaluated only here and on CanExecuteChanged; changing
            // CommandParameter alone does not re-evaluate it.
            button.IsEnabled = command.CanExecute(GetCommandParameter(d));
        }


        #region CommandProperty

        public static IActionCommand<object> GetCommand(DependencyObject obj)
        {
            return obj.GetValue(CommandProperty) as IActionCommand<object>;
        }

        public static void SetCommand(DependencyObject obj, IActionCommand<object> value)
        {
            obj.SetValue(CommandProperty, value);
        }
        #endregion

        #region CommandParameter

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        #endregion
    }
}
