/*
 * Toolbar entry that runs a command, with the label, tooltip and optional image it is shown with;
 * the constructor sets only the Id and the command.
 */
using System.Windows.Input;
using JetBrains.Annotations;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    public class CommandItemVM : ItemViewModelBase
    {
        public ICommand Command { get; set; }
        public string Label { get; set; }
        public string Tooltip { get; set; }
        [CanBeNull] public object ImageSource { get; set; }

        public CommandItemVM(string id, ICommand command)
            : base(id)
        {
            Command = command;
        }
    }
}
