using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace ObroRio.Common.Persistence
{
    /// <summary>
    /// Keeps one value of T as an XML file. Every other file in the same directory tree counts as
    /// an attachment of it.
    /// </summary>
    internal class FilePersistence<T> : IPersistence<T> where T : class, new()
    {
        private readonly string _filePath;
        private readonly string _directory;
        private readonly Lazy<T> _value;

        public FilePersistence(string filePath)
        {
            _filePath = Path.GetFullPath(filePath);
            _directory = Path.GetDirectoryName(_filePath);
            // Read on first use only: a persistence may serve just as the place of its attachments,
            // and one of them may carry the same name as the value's file.
            _value = new Lazy<T>(Load);
        }

        /// <summary>
        /// The first access loads the file, or gives new T() when there is no file, so SaveAsync
        /// without an earlier read saves defaults.
        /// </summary>
        public T Value => _value.Value;

        public IEnumerable<string> GetAttachments()
        {
            if (!Directory.Exists(_directory))
            {
                return Enumerable.Empty<string>();
            }

            // Both paths are full, so the equality test leaves out the value file. Names come back
            // relative, e.g. a file in sub below the directory as "sub\a.bin".
            return Directory.GetFiles(_directory, "*", SearchOption.AllDirectories)
                            .Where(f => f != _filePath)
                            .Select(f => f.Substring(_directory.Length).TrimStart(Path.DirectorySeparatorChar))
                            .ToList();
        }

        public Stream OpenAttachment(string name, FileMode mode, FileAccess access)
        {
            var path = Path.Combine(_directory, name);
            // The directory is created only for writes. Opening a missing attachment for reading
            // fails in FileStream.
            if ((access & FileAccess.Write) != 0)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }

            return new FileStream(path, mode, access);
        }

        public void Delete(bool withAttachments)
        {
            if (withAttachments)
            {
                if (Directory.Exists(_directory))
                {
                    // This removes the value file together with every attachment and subdirectory.
                    Directory.Delete(_directory, true);
                }
            }
            else if (File.Exists(_filePath))
            {
                File.Delete(_filePath);
            }
        }

        public async Task SaveAsync()
        {
            // The directory may not exist yet, and FileStream does not create it.
            Directory.CreateDirectory(_directory);

            // Serializing to memory first means a serializer exception leaves the old file as it
            // was, since FileMode.Create truncates it only afterwards.
            using (var buffer = new MemoryStream())
            {
                new XmlSerializer(typeof(T)).Serialize(buffer, Value);
                buffer.Position = 0;

                using (var output = new FileStream(_filePath, FileMode.Create, FileAccess.Write))
                {
                    await buffer.CopyToAsync(output).ConfigureAwait(false);
                }
            }
        }

        private T Load()
        {
            if (!File.Exists(_filePath))
            {
                return new T();
            }

            using (var input = new FileStream(_filePath, FileMode.Open, FileAccess.Read))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(input);
            }
        }
    }
}
