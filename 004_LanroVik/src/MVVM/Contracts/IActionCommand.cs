using System;
using System.Security;

namespace LanroVik.MVVM.Contracts
{
    /// <summary>
    /// A common non-generic interface so that the <see cref="ViewModelBase"/> can
    /// raise the CanExecuteChanged event on all implementations of <see cref="IActionCommand"/> even
    /// though they are typed for multiple, different view model parameter types.
    /// </summary>     
    public interface IActionCommand : System.Windows.Input.ICommand
    {
        /// <summary>
        /// This property allows us to effectively troubleshoot the problem of an event
        /// handler being assigned multiple times by client code that doesn't know
        /// that the presenter has already performed the assignment within its lifecycle.
        /// </summary>
        bool Overridden { get; set; }

        /// <summary>
        /// Allows us to have implementing classes provide some side-effects to execution
        /// without needing to rely on the ICommand.CanExecuteChanged event having been
        /// triggered to ensure whatever side-effects we want.
        /// </summary>        
        void RaiseCanExecuteChanged();
    }

    /// <summary>
    /// The generic interface to provide an override into the Action&lt;T&gt;.
    /// </summary>
    /// <typeparam name="T">View model event argument</typeparam>
    public interface IActionCommand<T> : IActionCommand
    {
        /// <summary>
        /// Override the Action&lt;T&gt; that the command was constructed with.
        /// </summary>
        /// <remarks>
        /// The contract for this method is that the caller of the delegate (the method within this
        /// class that attaches to the <see cref="IActionCommand"/>.Execute) will ALWAYS
        /// call the new, overridden action instead of the old one.  If no overriding action
        /// is present it is ALWAYS the old action.
        /// </remarks>
        void OverrideAction( Action<T> action );
    }
}
