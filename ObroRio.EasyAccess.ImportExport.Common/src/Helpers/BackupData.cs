/*
 * One unit of backup content: the archive entry name, its XML data stream and its attachment
 * streams keyed by file name. Only code inside this assembly can build one.
 */
using System.Collections.Generic;
using System.IO;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class BackupData
    {
        public string Name { get; private set; }

        public Stream Data { get; private set; }

        public Dictionary<string, MemoryStream> Attachments { get; private set; }

        internal BackupData(string name, Stream data, Dictionary<string, MemoryStream> attachments)
        {
            Name = name;
            Data = data;
            Attachments = attachments;
        }
    }
}
