/*
 * Fetches a server's update list and downloads new updates into local storage, with an event for
 * newly arrived updates.
 */
using System;
using System.Threading.Tasks;

namespace ObroRio.Common.UpdateDownload.Download
{
    public interface IUpdateDownloadManager
    {
        event EventHandler NewUpdatesDownloaded;

        Task<UpdateList> GetAvailableUpdatesAsync(Uri serverUri);

        Task DownloadUpdatesAsync(Uri uri, IDownloadProgress progress = null);
    }
}
