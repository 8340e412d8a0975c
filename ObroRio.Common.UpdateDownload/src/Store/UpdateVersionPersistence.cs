/*
 * Holds the stored description of one component version: its identity, whether it has been
 * downloaded, the version ranges it supports and its files with their MD5 checksums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using ObroRio.Common.UpdateDownload.Data;

namespace ObroRio.Common.UpdateDownload.Store
{
    public class UpdateVersionPersistence
    {
        internal static readonly string FileName = "Info.xml";

        public bool Downloaded { get; set; }

        public string Component { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string LegicVersion { get; set; }

        public List<VersionRange> SupportedVersions { get; set; } = new List<VersionRange>();

        public List<SoftwareFile> Files { get; set; } = new List<SoftwareFile>();

        public UpdateVersionPersistence Clone()
        {
            // MemberwiseClone copies the strings and the flag; both lists are then rebuilt from
            // new VersionRange and SoftwareFile objects, so the clone shares no list or item with
            // the original.
            var clone = (UpdateVersionPersistence) MemberwiseClone();

            clone.SupportedVersions = SupportedVersions.Select(v => new VersionRange {Minimum = v.Minimum, Maximum = v.Maximum}).ToList();
            clone.Files = Files.Select(f => new SoftwareFile {Filename = f.Filename, Md5 = f.Md5}).ToList();

            return clone;
        }
    }
}
