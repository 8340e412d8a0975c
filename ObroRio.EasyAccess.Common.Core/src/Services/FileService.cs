/*
 * Wraps the Windows Forms open, save and folder dialogs and a few file system calls. The
 * write-only InitialDirectory and InitialFileName seed each dialog, and a confirmed dialog stores
 * its result in FileName, which all three dialogs share, so a cancelled dialog leaves the earlier
 * choice in place. ShowSaveDialog also records the chosen filter index. Each dialog is created per
 * call and disposed when it closes.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ObroRio.EasyAccess.Common.Core.Services
{
    /// <summary>
    /// <see cref="IFileService"/> over the Windows Forms file and folder dialogs and the file system.
    /// </summary>
    public class FileService : IFileService
    {
        /// <summary>
        /// Read only when a dialog is built; the folder dialog uses it as its starting path.
        /// </summary>
        private string initialDirectory;
        private string initialFileName;

        public string FileName { get; private set; }

        public string InitialDirectory
        {
            set { this.initialDirectory = value; }
        }

        public string InitialFileName
        {
            set { this.initialFileName = value; }
        }

        public string Filter { get; set; }

        /// <summary>
        /// Set only when the save dialog is confirmed; Windows Forms counts filters from 1, so
        /// picking "All" in "Text|*.txt|All|*.*" gives 2.
        /// </summary>
        public int SaveFileDialogFilterIndex { get; private set; }

        public DialogResult ShowOpenDialog()
        {
            // A null Filter becomes the empty string, so the dialog lists no filter entries.
            using (var dialog = new OpenFileDialog { Filter = this.Filter ?? string.Empty, InitialDirectory = this.initialDirectory, FileName = this.initialFileName })
            {
                var result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    this.FileName = dialog.FileName;
                }

                return result;
            }
        }

        public Tuple<DialogResult, string> ShowSaveDialog()
        {
            using (var dialog = new SaveFileDialog { Filter = this.Filter ?? string.Empty, InitialDirectory = this.initialDirectory, FileName = this.initialFileName })
            {
                var result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    this.FileName = dialog.FileName;
                    this.SaveFileDialogFilterIndex = dialog.FilterIndex;
                }

                // On cancel the tuple still carries the FileName of an earlier confirmed dialog,
                // or null if there was none.
                return Tuple.Create(result, this.FileName);
            }
        }

        public Stream CreateFileStream(string fileName)
        {
            // FileMode.Create truncates an existing file or creates a new one; the caller owns the
            // stream and must dispose it.
            return new FileStream(fileName, FileMode.Create, FileAccess.Write);
        }

        public DialogResult ShowFolderBrowserDialog()
        {
            // The chosen folder lands in FileName too, so callers read folders and files from the
            // same property.
            using (var dialog = new FolderBrowserDialog { SelectedPath = this.initialDirectory ?? string.Empty })
            {
                var result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    this.FileName = dialog.SelectedPath;
                }

                return result;
            }
        }

        public bool Exists(string fileName)
        {
            return File.Exists(fileName);
        }

        public string GetExtension(string fileName)
        {
            return Path.GetExtension(fileName);
        }
    }
}
