/*
 * Reads and writes AES-256 encrypted, password-protected zip archives that carry XML data entries
 * with the .seaxml extension and optional attachment folders. OpenSeaDataFile and
 * SaveToSeaDataFile handle a single XML entry plus a folder copied from disk. OpenSeaDataArchive
 * and SaveToSeaDataArchive handle many entries, each as a BackupData whose attachments sit under a
 * folder named after the entry. Every read and write takes its password from GetKey, so opening an
 * archive needs the same embedded key resource that was used to save it. Extracted content is
 * copied into rewound MemoryStreams, so the results stay usable after the zip is disposed.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Utility.Logging;
using System.Globalization;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class FileSecurity : IFileSecurity
    {
        public const string SeaXmlFileExtension = ".seaxml";
        public const string SeaDataFileExtension = ".seadata";
        public const string CsvFileExtension = ".csv";
        public const string PeopleFile = "People.seaxml";
        public const string SystemDataFile = "SystemDataFile.seaxml";

        private readonly ILogger logger;

        public FileSecurity(ILogger logger)
        {
            this.logger = logger;
        }

        public Stream OpenSeaDataFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            using (var zip = ZipFile.Read(filePath))
            {
                return OpenZipFile(zip);
            }
        }

        public Stream OpenSeaDataFile(Stream seadataFileStream)
        {
            if (seadataFileStream == null)
            {
                throw new ArgumentNullException("seadataFileStream");
            }

            using (var zip = ZipFile.Read(seadataFileStream))
            {
                return OpenZipFile(zip);
            }
        }

        /// <summary>
        /// Uses the first entry whose name ends in .seaxml, in any letter case. With no such entry
        /// it logs and throws FileNotFoundException; with several it only logs a warning. The whole
        /// entry is extracted into memory before the caller disposes the zip, and the stream is
        /// rewound so readers start at byte 0.
        /// </summary>
        private Stream OpenZipFile(ZipFile zip)
        {
            var files = zip.Entries.Where(e => e.FileName.EndsWith(SeaXmlFileExtension, StringComparison.OrdinalIgnoreCase)).ToArray();
            if (files.Length == 0)
            {
                logger.Error("Zip archive doesn't contain seadata xml file.");
                throw new FileNotFoundException("Seadata xml file has not been found in a zip archive.");
            }

            if (files.Length > 1)
            {
                logger.Warn("Zip archive contains multiple seadata xml files.");
            }

            var ms = new MemoryStream();
            var entry = files.First();
            entry.Encryption = EncryptionAlgorithm.WinZipAes256;
            entry.Password = GetKey();
            entry.Extract(ms);
            ms.Position = 0;
            return ms;
        }

        public IList<BackupData> OpenSeaDataArchive(Stream fileStream)
        {
            if (fileStream == null)
            {
                throw new ArgumentNullException("fileStream");
            }

            using (var zip = ZipFile.Read(fileStream))
            {
                return ProcessArchive(zip);
            }
        }

        public IList<BackupData> OpenSeaDataArchive(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            using (var zip = ZipFile.Read(filePath))
            {
                return ProcessArchive(zip);
            }
        }

        /// <summary>
        /// Each .seaxml entry becomes one BackupData named by its full entry name. Its attachments
        /// are the non-directory entries under a folder named after the entry without its
        /// extension; for example, People.seaxml takes every file whose path starts with People/ in
        /// any case. Attachments are keyed by file name only, so People/a/x.jpg and People/b/x.jpg
        /// collide, and the later one in entry order replaces the earlier.
        /// </summary>
        private IList<BackupData> ProcessArchive(ZipFile zip)
        {
            var files = zip.Entries.Where(e => e.FileName.EndsWith(SeaXmlFileExtension, StringComparison.OrdinalIgnoreCase)).ToArray();
            if (files.Length < 1)
            {
                logger.Error("Zip archive doesn't contain seadata xml file.");
                throw new FileNotFoundException("Seadata xml file has not been found in a zip archive.");
            }

            var result = new List<BackupData>();
            foreach (var file in files)
            {
                var fs = ExtractFile(file);
                fs.Position = 0;
                var attachmentsFolder = Path.GetFileNameWithoutExtension(file.FileName) + @"/";
                var attachments = zip.Entries
                    .Where(e => e.FileName.StartsWith(attachmentsFolder, StringComparison.OrdinalIgnoreCase) && !e.IsDirectory)
                    .ToList();

                var atts = new Dictionary<string, MemoryStream>();
                foreach (var attachment in attachments)
                {
                    // A name ending in a slash gives an empty file name and is skipped.
                    var fileName = Path.GetFileName(attachment.FileName);
                    if (string.IsNullOrWhiteSpace(fileName))
                    {
                        continue;
                    }

                    var attachmentFile = ExtractFile(attachment);
                    attachmentFile.Position = 0;
                    atts[fileName] = attachmentFile;
                }

                result.Add(new BackupData(file.FileName, fs, atts));
            }

            return result;
        }

        /// <summary>
        /// Packs one XML stream into an encrypted archive at seaFilePath. The entry name is the
        /// target file name with .seadata swapped for .seaxml, so backup.seadata stores
        /// backup.seaxml; any other extension is kept as it is. A folder beside the target with the
        /// same base name, such as C:\out\backup for C:\out\backup.seadata, is added to the archive
        /// as backup and then deleted once the archive is saved.
        /// </summary>
        public void SaveToSeaDataFile(Stream xmlStream, string seaFilePath)
        {
            if (xmlStream == null)
            {
                throw new ArgumentNullException("xmlStream");
            }

            if (string.IsNullOrWhiteSpace(seaFilePath))
            {
                throw new ArgumentNullException("seaFilePath");
            }

            var fileInfo = new FileInfo(seaFilePath);
            string dir = string.Empty;

            using (var zip = new ZipFile())
            {
                zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                zip.Password = GetKey();
                zip.CompressionMethod = CompressionMethod.Deflate;
                zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                var filename = Path.GetFileName(seaFilePath) ?? "filename";
                if (filename.EndsWith(SeaDataFileExtension, StringComparison.OrdinalIgnoreCase))
                {
                    filename = Path.GetFileNameWithoutExtension(filename);
                    filename += SeaXmlFileExtension;
                }

                // The stream is read only when Save runs, so xmlStream must stay open until this
                // method returns.
                zip.AddEntry(filename, xmlStream);
                if (fileInfo.Directory != null)
                {
                    dir = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", fileInfo.Directory.FullName, Path.GetFileNameWithoutExtension(seaFilePath));
                }

                if (Directory.Exists(dir))
                {
                    zip.AddDirectory(dir, Path.GetFileNameWithoutExtension(seaFilePath));
                }

                zip.Save(seaFilePath);
            }

            // Deletion must come after Save, because the files of the added folder are read from
            // disk while saving. The folder is removed together with all its contents.
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Writes each BackupData as an entry under its Name and its attachments as the Name
        /// without extension, a slash, then the attachment key. This is the layout ProcessArchive
        /// reads back. An empty collection is rejected with ArgumentOutOfRangeException. Entry and
        /// attachment streams are read when Save runs, so they must stay open until this returns.
        /// </summary>
        public void SaveToSeaDataArchive(IEnumerable<BackupData> dataCollection, string seaFilePath)
        {
            if (dataCollection == null)
            {
                throw new ArgumentNullException("dataCollection");
            }

            if (!dataCollection.Any())
            {
                throw new ArgumentOutOfRangeException("dataCollection");
            }

            if (string.IsNullOrWhiteSpace(seaFilePath))
            {
                throw new ArgumentNullException("seaFilePath");
            }

            using (var zip = new ZipFile())
            {
                zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                zip.Password = GetKey();
                zip.CompressionMethod = CompressionMethod.Deflate;
                zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                foreach (var data in dataCollection)
                {
                    zip.AddEntry(data.Name, data.Data);
                    var folderName = Path.GetFileNameWithoutExtension(data.Name);
                    if (data.Attachments.Any())
                    {
                        // An explicit folder entry is written only when there is at least one
                        // attachment.
                        zip.AddDirectoryByName(folderName);
                    }

                    foreach (var attachment in data.Attachments)
                    {
                        zip.AddEntry(string.Format("{0}/{1}", folderName, attachment.Key), attachment.Value);
                    }
                }

                zip.Save(seaFilePath);
            }
        }

        /// <summary>
        /// Extracts with the same AES-256 setting and password that the save methods use, and
        /// rewinds the result to position 0.
        /// </summary>
        private MemoryStream ExtractFile(ZipEntry file)
        {
            var ms = new MemoryStream();
            file.Encryption = EncryptionAlgorithm.WinZipAes256;
            file.Password = GetKey();
            file.Extract(ms);
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Builds the archive password from an embedded key resource found through
        /// Assembly.GetCallingAssembly. The resource bytes are Base64-encoded, and the first three
        /// characters of that text are replaced by a fixed prefix. A missing resource is logged and
        /// raised as a plain Exception.
        /// </summary>
        private string GetKey()
        {
            using (Stream stream = Assembly.GetCallingAssembly().GetManifestResourceStream("ObroRio.EasyAccess.ImportExport.Common.key.data"))
            {
                if (stream == null)
                {
                    logger.Error("Missing key.");
                    throw new Exception("Missing key.");
                }

                var b = new byte[stream.Length];
                stream.Read(b, 0, b.Length);
                return "dr6" + Convert.ToBase64String(b).Substring(3);
            }
        }
    }
}
