using Autofac;

namespace ObroRio.EasyAccess.Presentation.Common.Modularity
{
    /// <summary>
    /// This is extracted from the presentation <c>Shell</c> controller for easier programming.
    /// It abstracts the message serving for an event when a working scope is initialized.
    /// </summary>
    public interface IScopeManager
    {
        /// <summary>Used for the lifetime scope of the forms. Note: not set at the very beginning (only after login, for example)</summary>
        ILifetimeScope WorkingScope { get; }

        /// <summary>Creates the "working scope" and "scope-bag"</summary>
        void InitializeWorkingScope();

        /// <summary>Cleans up all dependencies that are disposable. The lifetime scope and all its children will be disposed</summary>
        void ReleaseWorkingScope();
    }
}
