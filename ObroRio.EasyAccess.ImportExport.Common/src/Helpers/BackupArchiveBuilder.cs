/*
 * Collects named in-memory XML entries for a backup, each carrying a dictionary of named
 * attachment streams. Adding a file makes it the active entry, and attachments given without a
 * file name go to that entry. StartXmlFile reserves an entry with an empty stream so attachments
 * can be added first, and FinishXmlFile then swaps in the XML content while keeping those
 * attachments. Entry names are compared case-insensitively and must be unique.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class BackupArchiveBuilder
    {
        public IList<BackupData> DataCollection { get; private set; }

        /// <summary>
        /// Name of the most recently added entry, or null until the first add; FinishXmlFile and
        /// the one-argument AddAttachment both act on it.
        /// </summary>
        private string activeFile;

        public BackupArchiveBuilder()
        {
            this.DataCollection = new List<BackupData>();
        }

        public void StartXmlFile(string fileName)
        {
            this.AddXmlFile(new MemoryStream(), fileName);
        }

        public void FinishXmlFile(XDocument xmlData)
        {
            if (!CheckIfFileExists(activeFile))
            {
                throw new InvalidOperationException("File does not exist in archive.");
            }

            var stream = new MemoryStream();
            xmlData.Save(stream);
            // Rewinds so whoever reads the entry starts at the beginning instead of at the end of
            // the written XML.
            stream.Position = 0;

            // Keeps the original name casing and the attachments, but the rebuilt entry moves to
            // the end of DataCollection.
            var existing = this.DataCollection.First(bd => bd.Name.Equals(activeFile, StringComparison.OrdinalIgnoreCase));
            this.DataCollection.Remove(existing);
            this.DataCollection.Add(new BackupData(existing.Name, stream, existing.Attachments));
        }

        public void AddXmlFile(XDocument xmlData, string fileName)
        {
            var stream = new MemoryStream();
            xmlData.Save(stream);
            stream.Position = 0;
            this.AddXmlFile(stream, fileName);
        }

        public void AddXmlFile(MemoryStream stream, string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                // Whitespace-only names are rejected here as well, not just null.
                throw new ArgumentNullException("fileName");
            }

            if (CheckIfFileExists(fileName))
            {
                throw new InvalidOperationException("File is already present.");
            }

            this.activeFile = fileName;
            this.DataCollection.Add(new BackupData(fileName, stream, new Dictionary<string, MemoryStream>()));
        }

        public void AddAttachment(MemoryStream dataStream, string attachmentName)
        {
            if (string.IsNullOrWhiteSpace(activeFile))
            {
                throw new InvalidOperationException("File must be added to archive first.");
            }

            this.AddAttachment(dataStream, attachmentName, activeFile);
        }

        public void AddAttachment(MemoryStream dataStream, string attachmentName, string fileName)
        {
            if (string.IsNullOrWhiteSpace(attachmentName))
            {
                throw new ArgumentNullException("attachmentName");
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (!CheckIfFileExists(fileName))
            {
                throw new InvalidOperationException("File does not exist in archive.");
            }

            var existing = this.DataCollection.First(bd => bd.Name.Equals(fileName, StringComparison.OrdinalIgnoreCase));
            // Indexer assignment replaces any attachment already stored under the same name rather
            // than throwing.
            existing.Attachments[attachmentName] = dataStream;
        }

        private bool CheckIfFileExists(string fileName)
        {
            return this.DataCollection.Any(bd => bd.Name.Equals(fileName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
