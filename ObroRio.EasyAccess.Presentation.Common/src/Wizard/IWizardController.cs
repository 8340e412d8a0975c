using System.Collections.Generic;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Common.Wizard
{
    /// <summary>
    /// Controller of the <c>NavigationFrameModalDialog</c>.
    /// </summary>
    public interface IWizardController
    {
        /// <summary>
        /// Resolves page views by their service name.
        /// </summary>
        IComponentResolver ComponentResolver { get; }

        /// <summary>View of the wizard.
        /// Contains the Navigation Host.</summary>
        FrameworkElement View { get; }

        /// <summary>
        /// Page shown at present; NavigatingFrom on it can veto a view change.
        /// </summary>
        INavigationPage NavigationPage { get; }

        /// <summary>Changes the visible view.</summary>
        /// <param name="serviceName">Name of view. It is needed for finding the class through ViewResolver of Autofac.</param>
        void ChangeView(string serviceName);

        /// <summary>Names of all views in the navigator.</summary>
        IEnumerable<string> ViewServiceNames { get; }

        /// <summary>Current navigator view.</summary>
        string ServiceName { get; }

        /// <summary>
        /// Releases the views and registrations made in Initialize.
        /// </summary>
        void Cleanup();

        /// <summary>As the other controllers. Registers the view for the dialog, sets the navigator in Navigator Host, initializes the view.</summary>
        void Initialize(ILifetimeScope scope);
    }
}
