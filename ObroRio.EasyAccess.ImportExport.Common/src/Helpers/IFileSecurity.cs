/*
 * Reads and writes sea data files and archives. A file opens as a stream from a path or another
 * stream, and an archive opens as a list of BackupData. Saving takes either an XML stream or a set
 * of BackupData plus a target path.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    using System.Collections.Generic;
    using System.IO;

    public interface IFileSecurity
    {
        Stream OpenSeaDataFile(string filePath);

        Stream OpenSeaDataFile(Stream seadataFileStream);

        IList<BackupData> OpenSeaDataArchive(Stream fileStream);

        IList<BackupData> OpenSeaDataArchive(string filePath);

        void SaveToSeaDataFile(Stream xmlStream, string seaFilePath);

        void SaveToSeaDataArchive(IEnumerable<BackupData> dataCollection, string seaFilePath);
    }
}
