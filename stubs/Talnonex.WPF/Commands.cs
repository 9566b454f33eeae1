// Stand-in for Talnonex.WPF.Commands (outside library, not available): the members this program
// calls, written from its callers.
using System;
using System.Windows.Input;

namespace Talnonex.WPF.Commands
{
    /// <summary>
    /// Command that runs the given action; it can always execute.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        public RelayCommand(Action execute) : this(parameter => execute())
        {
        }

        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute(parameter);
    }
}
