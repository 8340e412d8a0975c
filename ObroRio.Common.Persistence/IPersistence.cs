using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ObroRio.Common.Persistence
{
    /// <summary>
    /// One saved value with the files that belong to it (its attachments).
    /// </summary>
    public interface IPersistence<T>
    {
        T Value { get; }

        /// <summary>
        /// Paths of all files below the folder of this persistence, relative to that folder; the
        /// value's own file is not among them.
        /// </summary>
        IEnumerable<string> GetAttachments();

        Stream OpenAttachment(string name, FileMode mode, FileAccess access);

        void Delete(bool withAttachments);

        Task SaveAsync();
    }
}
