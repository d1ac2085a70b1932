using System;
using System.Windows.Input;

namespace JALDATIX.Standard.Commands
{
  /// <summary>
  /// A command that runs an action. It can always execute, so CanExecuteChanged is never raised.
  /// </summary>
  public class CKCommand : ICommand
  {
    private readonly Action execute;

    public CKCommand(Action execute)
    {
      this.execute = execute;
    }

    public event EventHandler CanExecuteChanged
    {
      add { }
      remove { }
    }

    public bool CanExecute(object parameter)
    {
      return true;
    }

    /// <summary>
    /// Runs the action; the parameter is ignored.
    /// </summary>
    public void Execute(object parameter)
    {
      execute();
    }
  }
}
