/*
 * Holds the file name used for stored release notes.
 */
namespace ObroRio.Common.UpdateDownload.Store
{
    public class ReleaseNotesPersistence
    {
        internal static readonly string FileName = "release_notes.xml";
    }
}
