using System.Windows;
using Autofac;
using GalaSoft.MvvmLight;

namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    /// <summary>
    /// Owns one screen; Cleanup from ICleanup releases what Initialize registered.
    /// </summary>
    public interface IController : ICleanup
    {
        /// <summary>Main view of the controller.</summary>
        FrameworkElement View { get; }

        /// <summary>Constructs the model, initializes all subcontrollers and listeners (messaging) and sets initial properties of model.</summary>
        /// <param name="initializeParameter">Data needed for the initialization (if any).</param>
        /// <returns>Instance of created lifetime scope.</returns>
        ILifetimeScope Initialize(object initializeParameter);
    }
}
