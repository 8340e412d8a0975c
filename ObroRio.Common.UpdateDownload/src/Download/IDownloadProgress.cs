/*
 * Receives overall progress as a double, plus notices when a part starts or fails.
 */
using System;

namespace ObroRio.Common.UpdateDownload.Download
{
   public interface IDownloadProgress : IProgress<double>
   {
       void ReportNextPart(string partName);

       void ReportFailure(string partName, Exception exception);
   }
}
