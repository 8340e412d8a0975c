/*
 * Wraps an MvvmLight RelayCommand<T> as an ICommand that catches exceptions thrown by its execute
 * action or can-execute predicate. Failures go to the logger when one is set and are never passed
 * on to the caller. A throwing predicate makes the command report itself unavailable.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.Commands
{
    public class SafeRelayCommand<T> : ICommand
    {
        private RelayCommand<T> relayCommand;
        protected readonly ILogger Logger;

        /// <summary>
        /// Handlers are attached to both WPF's CommandManager requery and the inner command's
        /// event, so they fire on either. Removal mirrors this.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
                relayCommand.CanExecuteChanged += value;
            }

            remove
            {

                CommandManager.RequerySuggested -= value;
                relayCommand.CanExecuteChanged -= value;
            }
        }

        public SafeRelayCommand(Action<T> execute, ILogger logger)
        {
            relayCommand = new RelayCommand<T>(execute);
            Logger = logger;
        }

        /// <summary>
        /// Logger stays null here, so exceptions are caught but not logged.
        /// </summary>
        public SafeRelayCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            relayCommand = new RelayCommand<T>(execute, canExecute);
        }

        public bool CanExecute(object parameter)
        {
            try
            {
                return relayCommand.CanExecute(parameter);
            }
            catch (Exception exc)
            {
                Logger?.Error(exc, "The CanExecute of a SafeRelayCommand has thrwon an error");
                // Returning false disables bound controls while the predicate throws.
                return false;
            }
        }

        public void Execute(object parameter)
        {
            try
            {
                relayCommand.Execute(parameter);
            }
            catch (Exception exc)
            {
                // The exception is not rethrown, so the caller sees no failure.
                Logger?.Error(exc, "The execute of a SafeRelayCommand has thrown an error");
            }
        }

        public void RaiseCanExecuteChanged()
        {
            relayCommand.RaiseCanExecuteChanged();
        }
    }
}
