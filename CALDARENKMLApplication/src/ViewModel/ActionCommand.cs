/*
 * Wraps a parameterless action as an ICommand that can always execute. It ignores the parameter
 * and never raises CanExecuteChanged.
 */
using System;
using System.Windows.Input;

namespace CALDAREN.KML.Application.ViewModel
{
    public class ActionCommand : ICommand
    {
        private readonly Action _action;

        public ActionCommand(Action action) { _action = action; }
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => _action();
    }
}
