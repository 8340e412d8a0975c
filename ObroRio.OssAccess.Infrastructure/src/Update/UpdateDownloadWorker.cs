/*
 * Starts an update download in the background as soon as it is constructed and serves as the
 * download manager's progress receiver. The download runs only when UpdateServerUri parses as an
 * absolute URI.
 */
using Microsoft.Extensions.Options;
using ObroRio.Common.UpdateDownload.Download;
using ObroRio.OssAccess.Domain.Models;

namespace ObroRio.OssAccess.Infrastructure.Update;

internal class UpdateDownloadWorker : IDownloadProgress
{
	private readonly IUpdateDownloadManager updateDownloadManager;
	private readonly IOptions<AppSettings> settings;
	
	public UpdateDownloadWorker(IUpdateDownloadManager updateDownloadManager, IOptions<AppSettings> settings)
	{
		this.updateDownloadManager = updateDownloadManager;
		this.settings = settings;
		// The task is not awaited, so the constructor returns at once and any download exception
		// stays inside the discarded task.
		_ = Task.Run(this.DownloadUpdates);
	}
	
	public void Report(double value)
	{
		
	}
	
	public void ReportNextPart(string partName)
	{
		
	}
	
	public void ReportFailure(string partName, Exception exception)
	{
		
	}
	
	private async Task DownloadUpdates()
	{
		if (Uri.TryCreate(settings.Value.UpdateServerUri, UriKind.Absolute, out Uri? uri))
		{
			await updateDownloadManager.DownloadUpdatesAsync(uri, this);
		}
	}
}
