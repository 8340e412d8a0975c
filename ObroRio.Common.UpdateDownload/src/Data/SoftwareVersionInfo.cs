/*
 * Describes released software: each version has a name, a version string and files, and each file
 * has a name and an MD5 checksum. The downloadable file adds a source URI, and SoftwareVersionInfo
 * adds a list of supported version ranges.
 */
using System;
using System.Collections.Generic;

namespace ObroRio.Common.UpdateDownload.Data
{
    public sealed class VersionRange
    {
        public string Minimum { get; set; }

        public string Maximum { get; set; }
    }

    public class SoftwareVersion<T> where T : SoftwareFile
    {
        public string Version { get; set; }

        public string Name { get; set; }

        public List<T> Files { get; set; } = new List<T>();
    }

    public class SoftwareVersionInfo : SoftwareVersion<SoftwareFileDownload>
    {
        /// <summary>
        /// A version may list several ranges, or none.
        /// </summary>
        public List<VersionRange> SupportedVersions { get; } = new List<VersionRange>();
    }

    public class SoftwareFile
    {
        public string Filename { get; set; }

        public string Md5 { get; set; }
    }

    public class SoftwareFileDownload : SoftwareFile
    {
        public Uri Uri { get; set; }
    }
}
