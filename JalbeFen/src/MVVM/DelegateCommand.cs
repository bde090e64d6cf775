/*
 * Adapts delegates to WPF's ICommand so view models can bind buttons to methods. A missing
 * canExecute means the command is always enabled, and a null execute leaves both delegates unset,
 * so Execute does nothing and CanExecute returns true.
 */
using System;
using System.Windows.Input;

namespace JalbeFen.MVVM
{
    public class DelegateCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        Action<Object> executeAction;
        Func<Object, Boolean> canExecuteFunc;

        public DelegateCommand(Action<Object> execute) : this(execute, null) { }
        public DelegateCommand(Action<Object> execute, Func<Object, Boolean> canExecute)
        {
            if (execute == null) return;

            executeAction = execute;
            canExecuteFunc = canExecute;
        }
  
        public bool CanExecute(Object parameter)
        {
            if (canExecuteFunc == null)
                return true;

            return canExecuteFunc(parameter);
        }
 
        public void Execute(Object parameter)
        {
            if (executeAction == null) return;

            executeAction(parameter);
        }
    }
}
