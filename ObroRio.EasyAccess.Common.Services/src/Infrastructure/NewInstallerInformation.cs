/*
 * Carries the result of a positive update check: the newer version, the SEP version and the
 * download link.
 */
using System;

namespace ObroRio.EasyAccess.Common.Services.Infrastructure
{
    public class NewInstallerInformation
    {
        public Version AssemblyVersion { get; set; }

        public string SEPVersion { get; set; }

        public string DownloadLink { get; set; }
    }
}
