/*
 * Groups four UI service interfaces, for message boxes, dispatching, shell file opening and file
 * dialogs, behind one object.
 */
namespace ObroRio.EasyAccess.Common.Core.Services
{
    public interface IUiServicesFacade
    {
        IMessageBoxService MessageBoxService { get; }
        IDispatcherService DispatcherService { get; }
        IShellFileOpen ShellFileOpen { get; }
        IFileService FileService { get; }
    }
}
