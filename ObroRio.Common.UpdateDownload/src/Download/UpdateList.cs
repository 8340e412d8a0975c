/*
 * Builds an in-memory update list from an XML root element. Each Component element becomes a
 * component holding its Software versions, and each version holds its File entries and
 * SupportedVersions ranges. Elements are added in document order. The constructor is internal, so
 * instances are created only inside this assembly, and file URIs are resolved against the list's
 * own URI.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObroRio.Common.UpdateDownload.Data;

namespace ObroRio.Common.UpdateDownload.Download
{
    public class UpdateList
    {
        internal UpdateList(XElement data, Uri baseUri)
        {
            // The explicit int conversion throws if the Version attribute is missing or is not an
            // integer; the string conversions below simply yield null when an attribute is
            // missing.
            Version = (int)data.Attribute("Version");

            Components = new List<ComponentUpdates<SoftwareVersionInfo, SoftwareFileDownload>>();

            foreach (var xmlComponent in data.Elements("Component"))
            {
                var component = new ComponentUpdates<SoftwareVersionInfo, SoftwareFileDownload>();
                Components.Add(component);

                component.Type = (string)xmlComponent.Attribute("Type");
                component.LegicVersion = (string)xmlComponent.Attribute("LegicVersion");
                foreach (var xmlVersion in xmlComponent.Elements("Software"))
                {
                    var version = new SoftwareVersionInfo();
                    component.Versions.Add(version);
                    version.Version = (string)xmlVersion.Attribute("Version");
                    version.Name = (string)xmlVersion.Attribute("Name");

                    foreach (var xmlFile in xmlVersion.Elements("File"))
                    {
                        var file = new SoftwareFileDownload();
                        var uriString = (string)xmlFile.Attribute("Uri");
                        file.Uri = new Uri(baseUri, new Uri(uriString, UriKind.RelativeOrAbsolute));
                        file.Filename = (string)xmlFile.Attribute("Filename");
                        file.Md5 = (string)xmlFile.Attribute("MD5");

                        version.Files.Add(file);
                    }

                    // Each SupportedVersions element adds one range, so a version may have several
                    // ranges or none.
                    foreach (var xmlSupportedVersion in xmlVersion.Elements("SupportedVersions"))
                    {
                        var supportedVersion = new VersionRange();
                        supportedVersion.Minimum = (string)xmlSupportedVersion.Attribute("Minimum");
                        supportedVersion.Maximum = (string)xmlSupportedVersion.Attribute("Maximum");

                        version.SupportedVersions.Add(supportedVersion);
                    }
                }
            }
        }

        public int Version { get; private set; }

        public IList<ComponentUpdates<SoftwareVersionInfo, SoftwareFileDownload>> Components { get; }
    }
}
