/*
 * Wraps an MvvmLight RelayCommand so that exceptions thrown by its execute or canExecute delegates
 * are caught and logged, instead of escaping into the WPF command system. Subscribers to
 * CanExecuteChanged are attached both to CommandManager.RequerySuggested and to the inner command.
 * They are therefore notified on a global requery and on an explicit RaiseCanExecuteChanged call.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Commands
{
    using System;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using Utility.Logging;

    public class SafeRelayCommand : ICommand
    {
        protected readonly ILogger Logger;
        private RelayCommand relayCommand;

        public SafeRelayCommand(
            Action execute,
            ILogger logger)
        {
            this.Logger = logger;
            this.relayCommand = new RelayCommand(execute);
        }

        /// <summary>
        /// With this constructor Logger stays null, so exceptions from either delegate are
        /// swallowed without being logged.
        /// </summary>
        public SafeRelayCommand(
            Action execute,
            Func<bool> canExecute)
        {
            this.relayCommand = new RelayCommand(execute, canExecute);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Remove mirrors add, so an unsubscribed handler leaves both lists and neither
                // source keeps calling it.
                CommandManager.RequerySuggested += value;
                this.relayCommand.CanExecuteChanged += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
                this.relayCommand.CanExecuteChanged -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            try
            {
                return this.relayCommand.CanExecute(parameter);
            }
            catch (Exception ex)
            {
                this.Logger?.Error(ex, "The canExecute of a SafeRelayCommand has thrown an error");
                // A throwing canExecute disables the command rather than propagating the
                // exception.
                return false;
            }
        }

        public void Execute(object parameter)
        {
            try
            {
                this.relayCommand.Execute(parameter);
            }
            catch (Exception ex)
            {
                this.Logger?.Error(ex, "The execute of a SafeRelayCommand has thrown an error");
            }
        }

        public void RaiseCanExecuteChanged()
        {
            this.relayCommand.RaiseCanExecuteChanged();
        }
    }
}
