/*
 * Switches the shell's main view between named controllers and shows one modal dialog at a time,
 * driven by messenger messages. A stack of lifetime scopes follows what is open: the root
 * container at the bottom, then the child scope returned by the current main controller's
 * Initialize, then, while a dialog is open, the dialog controller's scope. Main controllers are
 * resolved once at construction and reused by name, while dialog controllers are resolved from the
 * top scope on each request. The shell screen reports whether a modal is shown or navigation is
 * blocked. Leaving a grid whose view model fails validation is refused.
 */
using System;
using System.Collections.Generic;

using Autofac;

using Utility.Logging;

using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main
{
    public class Navigator : ViewModelBase, INavigator
    {
        /// <summary>
        /// Each scope returned by a controller's Initialize is pushed here and popped when that
        /// controller is closed or replaced.
        /// </summary>
        private readonly Stack<ILifetimeScope> lifetimeScopes = new Stack<ILifetimeScope>();

        private readonly ILifetimeScope container;
        private readonly IShellScreen shellScreen;
        private readonly ILogger logger;
        /// <summary>
        /// NavigateTo looks view names up here, so a name that is not a key throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<string, IController> cachedControllers;

        private IController currentMainController;
        private IController currentModalController;

        /// <summary>
        /// True only while the outgoing controller cleans up, so any BlockNavigation message it
        /// sends then leaves the shell's navigation controls unchanged.
        /// </summary>
        private bool ignoreBlockNavigationMsg;

        public Navigator(ILifetimeScope container, IShellScreen shellScreen, ILogger logger)
        {
            if (container == null) { throw new ArgumentNullException("container"); }
            if (shellScreen == null) { throw new ArgumentNullException("shellScreen"); }
            if (logger == null) { throw new ArgumentNullException("logger"); }

            this.container = container;
            this.shellScreen = shellScreen;
            this.logger = logger;

            // The root container is the first scope, so a dialog opened before any navigation
            // resolves from it.
            this.lifetimeScopes.Push(container);

            // All main controllers are resolved eagerly from the injected scope and kept for the
            // navigator's life; a name with no registration makes construction throw.
            this.cachedControllers = new Dictionary<string, IController>
                                         {
                                             { "AccessProfileWizard", this.container.ResolveNamed<IController>("AccessProfileWizard") },

                                             { "FreepassWizard", this.container.ResolveNamed<IController>("FreepassWizard") },

                                             { "PeopleGrid", this.container.ResolveNamed<IController>("PeopleGrid") },
                                             { "PeopleGroupGrid", this.container.ResolveNamed<IController>("PeopleGroupGrid") },

                                             { "MediaGrid", this.container.ResolveNamed<IController>("MediaGrid") },
                                             { "InitializationMediaGrid", this.container.ResolveNamed<IController>("InitializationMediaGrid") },

                                             { "CalendarGrid", this.container.ResolveNamed<IController>("CalendarGrid") },

                                             { "MediumTimeProfilesGrid", this.container.ResolveNamed<IController>("MediumTimeProfilesGrid") },
                                             { "ComponentTimeProfilesGrid", this.container.ResolveNamed<IController>("ComponentTimeProfilesGrid") },

                                             { "AccessProfilesGrid", this.container.ResolveNamed<IController>("AccessProfilesGrid") },

                                             { "MechanicalComponentsGrid", this.container.ResolveNamed<IController>("MechanicalComponentsGrid") },
                                             { "DoorGroupsGrid", this.container.ResolveNamed<IController>("DoorGroupsGrid") },
                                             { "EntryPointsGrid", this.container.ResolveNamed<IController>("EntryPointsGrid") },

                                             { "ElectronicComponentsGrid", this.container.ResolveNamed<IController>("ElectronicComponentsGrid") },

                                             { "TransactionGrid", this.container.ResolveNamed<IController>("TransactionGrid") },

                                             { "ErrorLogGrid", this.container.ResolveNamed<IController>("ErrorLogGrid") },
                                             { "ElmGrid", this.container.ResolveNamed<IController>("ElmGrid") },
                                             { "DevicesGrid", this.container.ResolveNamed<IController>("DevicesGrid") },
                                             { "UsersGrid", this.container.ResolveNamed<IController>("UsersGrid") },
                                             { "SystemLogGrid", this.container.ResolveNamed<IController>("SystemLogGrid") },
                                             { "ManagementLogGrid", this.container.ResolveNamed<IController>("ManagementLogGrid") },

                                             { "JobTransfersGrid", this.container.ResolveNamed<IController>("JobTransfersGrid") },
                                             { "JobTransfersArchivedGrid", this.container.ResolveNamed<IController>("JobTransfersArchivedGrid") },

                                             { "AccessRightsGrid", this.container.ResolveNamed<IController>("AccessRightsGrid") },
                                             { "UiuGrid", this.container.ResolveNamed<IController>("UiuGrid") },
                                             { "VntGrid", this.container.ResolveNamed<IController>("VntGrid") }
                                         };

            // The true argument also delivers messages of derived types, so any implementation of
            // IOpenModalDialogMessage<object> reaches ShowInModalWindow.
            this.MessengerInstance.Register<OpenViewMessage>(this, true, this.NavigateTo);
            this.MessengerInstance.Register<IOpenModalDialogMessage<object>>(this, true, this.ShowInModalWindow);
            this.MessengerInstance.Register<ModalDialogClosedMessage>(this, true, this.CloseModalWindow);
            this.MessengerInstance.Register<BlockNavigation>(this, true, this.BlockNavigation);
        }

        private void NavigateTo(OpenViewMessage msg)
        {
            if (this.shellScreen.IsModalWindowDisplayed) { return; }

            string viewName = msg.ViewName;
            // A null name re-opens the current view by its ServiceName, but only for a
            // ControllerBaseWithChildScope; otherwise the name stays null and the string overload
            // returns false.
            if (viewName == null)
            {
                var controllerBase = this.currentMainController as ControllerBaseWithChildScope;
                if (controllerBase != null)
                {
                    viewName = controllerBase.ServiceName;
                }
            }
            this.NavigateTo(viewName, msg.Parameter);
        }

        private void BlockNavigation(BlockNavigation msg)
        {
            if (this.ignoreBlockNavigationMsg) { return; }

            this.shellScreen.BlockNavigationControls(msg.IsBlock);
        }

        /// <summary>
        /// At most one dialog is open: a second request while one is shown, such as from a double
        /// click, is only logged.
        /// </summary>
        public void ShowInModalWindow(IOpenModalDialogMessage<object> message)
        {
            if (this.shellScreen.IsModalWindowDisplayed)
            {
                this.logger.Debug("ShowInModalWindow double click. DialogName:{0}", message.DialogName);
                return;
            }

            // The stack is empty only after Cleanup, leaving no scope to resolve from.
            if (this.lifetimeScopes.Count == 0) { return; }

            // Resolving from the top scope lets the dialog resolve against the current main
            // controller's child scope.
            var controller = this.lifetimeScopes.Peek().ResolveNamed<IController>(message.DialogName);
            var childContainer = controller.Initialize(message);
            // The dialog's scope goes on top, where CloseModalWindow pops it.
            this.lifetimeScopes.Push(childContainer);
            this.currentModalController = controller;
            this.shellScreen.ShowInModalWindow(controller.View);
        }

        public void CloseModalWindow(ModalDialogClosedMessage message)
        {
            // The dialog controller is cleaned up before its scope is popped and the shell window
            // closed.
            this.currentModalController.Cleanup();
            this.currentModalController = null;
            if (this.lifetimeScopes.Count > 0) { this.lifetimeScopes.Pop(); }
            this.shellScreen.CloseModalWindow();
        }

        /// <summary>
        /// Only grid controllers are checked: navigation is refused when the view's DataContext
        /// implements IExtendedValidatingViewModel and Validate returns false; a null View, another
        /// DataContext or another controller type passes.
        /// </summary>
        public bool IsNavigationValid()
        {
            if (this.currentMainController is GridControllerBase)
            {
                var model = this.currentMainController.View?.DataContext as IExtendedValidatingViewModel;
                if (model != null && !model.Validate())
                {
                    return false;
                }
            }

            return true;
        }

        public bool NavigateTo(string viewName, object argument)
        {
            // These refusals happen before any change to the shell or the scope stack.
            if (string.IsNullOrEmpty(viewName) || this.shellScreen.IsNavigationBlocked)
            {
                return false;
            }

            if (!this.IsNavigationValid())
            {
                // The nav bar is refreshed when navigation is refused for failed validation.
                this.shellScreen.RefreshNavBar();
                return false;
            }

            // The nav bar is updated before the old controller is torn down.
            this.shellScreen.UpdateNavBar(viewName);

            if (this.currentMainController != null)
            {
                this.ignoreBlockNavigationMsg = true;
                // Cleanup runs with the flag set so that block messages sent during the switch are
                // ignored.
                this.currentMainController.Cleanup();
                this.ignoreBlockNavigationMsg = false;

                // Pops the top scope, which is the outgoing controller's child scope when no
                // dialog is open.
                this.lifetimeScopes.Pop();
            }

            // For example, NavigateTo("PeopleGrid", null) reuses the cached controller, pushes the
            // scope its Initialize returns, and hands its View to the shell under that name.
            this.currentMainController = this.cachedControllers[viewName];
            var childContainer = this.currentMainController.Initialize(argument);
            this.lifetimeScopes.Push(childContainer);
            this.shellScreen.NavigateTo(viewName, this.currentMainController.View);

            return true;
        }

        public override void Cleanup()
        {
            // Disposes each scope as it is popped unless the same scope sits right below it, so a
            // scope pushed twice in a row is disposed once. With [root, A, A], the first A is
            // skipped, the second A is disposed, and the root is disposed last because the stack
            // is then empty.
            while (this.lifetimeScopes.Count > 0)
            {
                var scope = this.lifetimeScopes.Pop();
                if (this.lifetimeScopes.Count == 0 || scope != this.lifetimeScopes.Peek())
                {
                    scope.Dispose();
                }
            }

            base.Cleanup();
        }
    }
}
