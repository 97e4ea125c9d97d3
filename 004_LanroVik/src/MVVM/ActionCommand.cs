using System;
using LanroVik.MVVM.Contracts;

namespace LanroVik.MVVM
{
    /// <summary>
    /// Runs an Action&lt;T&gt; with the command parameter. It can always execute; after
    /// OverrideAction, the new action runs instead of the one given to the constructor.
    /// </summary>
    public class ActionCommand<T> : IActionCommand<T>
    {
        private Action<T> action;

        public ActionCommand(Action<T> action)
        {
            this.action = action;
        }

        public event EventHandler CanExecuteChanged;

        public bool Overridden { get; set; }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            action((T)parameter);
        }

        public void OverrideAction(Action<T> action)
        {
            this.action = action;
            Overridden = true;
        }

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
