/*
 * Relays a ribbon button's CanExecute and Execute to whichever ICommand is registered at the
 * moment, and passes that command's CanExecuteChanged on as its own. RegisterCommand and
 * UnregisterCommand both detach the previous command first, so at most one inner command is
 * subscribed at a time. Exceptions from the inner command are logged with the wrapper's Name and
 * swallowed, so a failing screen command shows as disabled or does nothing instead of reaching the
 * ribbon.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.Commands
{
    /// <summary>
    /// Stands for one ribbon button and hands its calls on to the command registered last. Given
    /// philosophies, it is visible only in locking plans of those philosophies.
    /// </summary>
    public class CommandWrapper : NavigationVisibilityAwareViewModelBase, ICommandWrapper
    {
        /// <summary>
        /// May be null; every log call goes through the null-conditional operator.
        /// </summary>
        private readonly ILogger logger;
        /// <summary>
        /// Null while nothing is registered, which makes CanExecute return false and Execute do
        /// nothing.
        /// </summary>
        private ICommand command;

        public CommandWrapper(ILogger logger, params Philosophy[] visibleInPhilosophies)
            : base(new PhilosophyNavigationFilter(visibleInPhilosophies))
        {
            this.logger = logger;
        }

        public event EventHandler CanExecuteChanged;

        public string Caption { get; set; }

        public string Hint { get; set; }

        public ImageSource SmallGlyph { get; set; }

        public ImageSource LargeGlyph { get; set; }

        /// <summary>
        /// Replaces the command registered before, if any.
        /// </summary>
        public void RegisterCommand(ICommand command)
        {
            // Detaching first unsubscribes the old command's event, so a replaced command stops
            // raising this wrapper's CanExecuteChanged.
            this.Detach();
            this.command = command;
            if (command != null)
            {
                command.CanExecuteChanged += this.OnCommandCanExecuteChanged;
            }

            // Raised even when the new command is null, so bound buttons query again and turn
            // disabled.
            this.RaiseCanExecuteChanged();
        }

        public void UnregisterCommand()
        {
            this.Detach();
            this.RaiseCanExecuteChanged();
        }

        public bool CanExecute(object parameter)
        {
            try
            {
                // The short-circuit keeps a missing command from being called and reports it as
                // not executable.
                return this.command != null && this.command.CanExecute(parameter);
            }
            catch (Exception e)
            {
                this.logger?.Error(e, "The CanExecute of the command {0} has thrown an error", this.Name);
                // A check that throws counts as not executable.
                return false;
            }
        }

        public void Execute(object parameter)
        {
            try
            {
                this.command?.Execute(parameter);
            }
            catch (Exception e)
            {
                this.logger?.Error(e, "The execute of the command {0} has thrown an error", this.Name);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Detach()
        {
            if (this.command != null)
            {
                this.command.CanExecuteChanged -= this.OnCommandCanExecuteChanged;
                this.command = null;
            }
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            this.RaiseCanExecuteChanged();
        }
    }
}
