using System;
using System.IO;
using System.Windows.Forms;

namespace ObroRio.EasyAccess.Common.Core.Services
{
    /// <summary>
    /// A wrapper for <see cref="OpenFileDialog"/> and <see cref="SaveFileDialog"/> that enables
    /// unit testing.
    /// </summary>
    public interface IFileService
    {
        /// <summary>
        /// Gets the result value of the dialog, i.e. the file name that has been chosen
        /// by the user.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Sets the directory shown as default by the dialog.
        /// </summary>
        string InitialDirectory { set; }

        /// <summary>
        /// Sets the file name shown as default by the dialog.
        /// </summary>
        string InitialFileName { set; }

        /// <summary>
        /// Sets the current filter expression for the dialog.
        /// </summary>
        string Filter { get; set; }

        /// <summary>
        /// Gets the index of the filter selected in the save file dialog.
        /// </summary>
        int SaveFileDialogFilterIndex { get; }

        /// <summary>
        /// Shows the common Windows Open Dialog.
        /// </summary>
        DialogResult ShowOpenDialog();

        /// <summary>
        /// Shows the common Windows Save Dialog.
        /// </summary>
        Tuple<DialogResult, string> ShowSaveDialog();

        /// <summary>
        /// Creates a new file stream for the file at the path provided.
        /// </summary>
        Stream CreateFileStream(string fileName);

        /// <summary>
        /// Creates and displays a <see cref="FolderBrowserDialog"/>
        /// </summary>
        DialogResult ShowFolderBrowserDialog();

        /// <summary>
        /// File-system checks are kept behind this interface as well, so tests can replace them
        /// along with the dialogs.
        /// </summary>
        bool Exists(string fileName);
        string GetExtension(string fileName);
    }
}
