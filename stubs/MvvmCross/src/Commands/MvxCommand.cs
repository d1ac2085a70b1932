// Stand-in for MvvmCross (core): MvxCommand and MvxCommand<T>, commands over delegates.
using System;

namespace MvvmCross.Commands
{
    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;
    }

    /// <summary>Runs the action when it can execute (no canExecute means always).</summary>
    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute() => _canExecute == null || _canExecute();
        public bool CanExecute(object parameter) => CanExecute();

        public void Execute()
        {
            if (CanExecute()) _execute();
        }

        public void Execute(object parameter) => Execute();
    }

    /// <summary>
    /// A command whose action takes the command parameter: null becomes default(T); a value of
    /// another type is converted when it can be (e.g. the string "3" for an int).
    /// </summary>
    public class MvxCommand<T> : MvxCommandBase, IMvxCommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);
        public bool CanExecute(object parameter) => CanExecute(Convert(parameter));
        public bool CanExecute() => CanExecute(default(T));

        public void Execute(T parameter)
        {
            if (CanExecute(parameter)) _execute(parameter);
        }

        public void Execute(object parameter) => Execute(Convert(parameter));
        public void Execute() => Execute(default(T));

        private static T Convert(object parameter)
        {
            if (parameter == null) return default;
            if (parameter is T typed) return typed;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum && parameter is string name) return (T)Enum.Parse(target, name);
            return (T)System.Convert.ChangeType(parameter, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
