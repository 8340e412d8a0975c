/*
 * Bundles four injected services so that a consumer takes one dependency instead of four. The
 * constructor stores each service as given and the read-only properties return them; there is no
 * null check, so a missing service shows up only when its property is used.
 */
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.Main
{
    /// <summary>
    /// The program's UI services in one object.
    /// </summary>
    public class UiServicesFacade : IUiServicesFacade
    {
        public UiServicesFacade(IMessageBoxService messageBoxService, IDispatcherService dispatcherService, IShellFileOpen shellFileOpen, IFileService fileService)
        {
            this.MessageBoxService = messageBoxService;
            this.DispatcherService = dispatcherService;
            this.ShellFileOpen = shellFileOpen;
            this.FileService = fileService;
        }

        public IMessageBoxService MessageBoxService { get; }

        public IDispatcherService DispatcherService { get; }

        public IShellFileOpen ShellFileOpen { get; }

        public IFileService FileService { get; }
    }
}
