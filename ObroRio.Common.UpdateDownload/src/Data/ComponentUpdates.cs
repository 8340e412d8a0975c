/*
 * Holds one component's Type and LegicVersion strings and its list of versions, typed by the
 * caller's version and file classes.
 */
using System.Collections.Generic;

namespace ObroRio.Common.UpdateDownload.Data
{
    public class ComponentUpdates<TVersion, TFile> where TVersion : SoftwareVersion<TFile> where TFile : SoftwareFile
    {
        public string Type { get; set; }

        public string LegicVersion { get; set; }

        public IList<TVersion> Versions { get; } = new List<TVersion>();
    }
}
