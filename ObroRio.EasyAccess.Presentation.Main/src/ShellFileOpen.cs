using System.ComponentModel;
using System.Diagnostics;
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.Main
{
    /// <summary>
    /// Opens a file with the program the system associates with it; a file that can't be opened is
    /// reported in a message box instead of failing.
    /// </summary>
    public class ShellFileOpen : IShellFileOpen
    {
        private readonly IMessageBoxService messageBoxService;

        public ShellFileOpen(IMessageBoxService messageBoxService)
        {
            this.messageBoxService = messageBoxService;
        }

        public void SafeOpenFile(string filePath)
        {
            try
            {
                Process.Start(filePath);
            }
            catch (Win32Exception e)
            {
                this.messageBoxService.ShowMessage(e.Message);
            }
        }
    }
}
