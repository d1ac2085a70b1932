// Stand-in for MvvmCross (core): IMvxCommand and IMvxCommand<T>.
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();
        bool CanExecute();
        /// <summary>Raises CanExecuteChanged (on the main thread) so bound controls ask CanExecute again.</summary>
        void RaiseCanExecuteChanged();
    }

    public interface IMvxCommand<in T> : IMvxCommand
    {
        void Execute(T parameter);
        bool CanExecute(T parameter);
    }
}
