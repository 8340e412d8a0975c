/*
 * Keeps locally stored software updates in step with an XML update list on a server. The list is
 * validated against embedded schemas and compared with the locally stored updates. Versions the
 * comparer marks for removal are deleted locally. Versions it marks for addition are downloaded
 * file by file into persistence attachments, and each file is checked against its MD5 before the
 * version's metadata is saved. Release notes stored next to the list are then fetched when
 * available. A private reporter accumulates progress from 0 toward 1, and NewUpdatesDownloaded
 * fires at the end if a deletion returned true or a download was attempted.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObroRio.Common.Persistence;
using ObroRio.Common.UpdateDownload.Data;
using ObroRio.Common.UpdateDownload.Store;
using NLog;
using System.Xml.Schema;

namespace ObroRio.Common.UpdateDownload.Download
{
    class UpdateDownloadManager : IUpdateDownloadManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IUpdateStore _updateStore;
        private readonly IPersistenceService _persistenceService;
        /// <summary>
        /// Filled once in the constructor and used to validate both the update list and the release
        /// notes.
        /// </summary>
        private readonly XmlSchemaSet _schemas;

        public UpdateDownloadManager(IUpdateStore updateStore, IPersistenceService persistenceService)
        {
            _updateStore = updateStore;
            _persistenceService = persistenceService;
            _schemas = new XmlSchemaSet();
            // The update-list schema is a required embedded resource, looked up in the namespace
            // of this object's runtime type; without it construction throws.
            var stream = GetType().Assembly.GetManifestResourceStream(GetType(), "OnlineUpdateList.xsd");
            if (stream == null)
            {
                throw new FileNotFoundException("OnlineUpdateList.xsd");
            }
            _schemas.Add(XmlSchema.Read(stream, null));

            // The release-notes schema is optional and is added only when the resource exists.
            stream = GetType().Assembly.GetManifestResourceStream(GetType(), "ReleaseNotes.xsd");
            if (stream != null)
            {
                _schemas.Add(XmlSchema.Read(stream, null));
            }
        }

        public event EventHandler NewUpdatesDownloaded;

        /// <summary>
        /// The blocking XML parse runs on a pool thread. The validation handler throws on any
        /// warning or error, so only a fully valid list becomes an UpdateList, whose relative file
        /// URIs resolve against serverUri.
        /// </summary>
        public async Task<UpdateList> GetAvailableUpdatesAsync(Uri serverUri)
        {
            Logger.Debug("Downloading update list from {0}", serverUri);
            using (var client = new HttpClient())
            using (var stream = await client.GetStreamAsync(serverUri).ConfigureAwait(false))
            {
                var xmlUpdates = await Task.Run(() => XDocument.Load(stream)).ConfigureAwait(false);

                xmlUpdates.Validate(_schemas, (s, e) => throw e.Exception);

                return new UpdateList(xmlUpdates.Root, serverUri);
            }
        }

        public async Task DownloadUpdatesAsync(Uri uri, IDownloadProgress progress = null)
        {
            var reporter = new ProgressReporter(progress);

            // Network or schema failures here propagate before anything changes locally and before
            // the try block, so no event is raised.
            var serverUpdates = await GetAvailableUpdatesAsync(uri);

            var localUpdates = await _updateStore.GetLocalUpdatesAsync();

            // The server list is converted into the shape of the local list so the comparer can
            // diff the two. When Compare returns false, its DeleteFromDestination and
            // AddToDestination sets drive the changes.
            var comparer = new UpdatesListComparer(true);
            var newUpdates = false;

            if (!comparer.Compare(ConvertToUpdatesList(serverUpdates), localUpdates.Updates))
            {
                // The first tenth of the progress range marks the comparison; the rest is shared
                // among the files to add.
                reporter.Increment(0.1);

                foreach (var version in comparer.DeleteFromDestination.Components.SelectMany(c => c.Versions))
                {
                    // Each Delete that returns true counts as a change, so removals alone can
                    // raise the event.
                    newUpdates |= localUpdates.Delete(version);
                }

                var sum = comparer.AddToDestination.Components.Sum(c => c.Versions.Sum(v => v.Files.Count));
                // Example: with 3 files to add and Value at 0.1, each file adds (1.0 - 0.1) / 3 =
                // 0.3, reporting about 0.4, 0.7 and 1.0. If sum is 0, the division gives infinity,
                // but it is never applied because increments happen per file.
                var itemIncrement = (1.0 - reporter.Value) / sum;

                foreach (var componentUpdate in comparer.AddToDestination.Components)
                {
                    // The comparer's entries carry no download URIs, so they are taken from the
                    // matching server component and version; entries without a match are skipped.
                    var serverComponent = serverUpdates.Components.FirstOrDefault(c => c.Type == componentUpdate.Name);
                    if (serverComponent == null)
                    {
                        continue;
                    }
                    foreach (var version in componentUpdate.Versions)
                    {
                        var serverVersion = serverComponent.Versions.FirstOrDefault(v => v.Name == version.Name && v.Version == version.Version);
                        if (serverVersion == null)
                        {
                            continue;
                        }
                        // This is set before the download, so the event fires even if this version
                        // then fails and is reported.
                        newUpdates = true;
                        // Versions download one after another. DownloadVersionAsync reports its
                        // failures instead of throwing, so one bad version does not stop the rest.
                        await DownloadVersionAsync(serverVersion, componentUpdate, itemIncrement, reporter);
                    }
                }
            }

            //release notes
            try
            {
                using (var httpClient = new HttpClient())
                {
                    var releaseNotesUri = new Uri(uri, new Uri(ReleaseNotesPersistence.FileName, UriKind.RelativeOrAbsolute));
                    var response = await httpClient.GetAsync(releaseNotesUri);

                    // Any status other than 200 skips the release notes without error.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var stream = await response.Content.ReadAsStreamAsync();

                        var xmlDoc = XDocument.Load(stream);
                        // A validation failure throws before the attachment is opened, so stored
                        // release notes stay unchanged.
                        xmlDoc.Validate(_schemas, (s, e) => throw e.Exception);


                        var persistence = await _persistenceService.GetPersistenceAsync<ReleaseNotesPersistence>(ReleaseNotesPersistence.FileName);
                        using (var output = persistence.OpenAttachment(ReleaseNotesPersistence.FileName, FileMode.Create, FileAccess.Write))
                        {
                            // Parsing read the stream to its end, so it is rewound to copy the
                            // same bytes into the attachment, replacing any earlier file.
                            stream.Position = 0;
                            await stream.CopyToAsync(output);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when fetching or storing the release notes throws, so completed update
                // changes are still announced before the exception propagates.
                if (newUpdates)
                {
                    RaiseNewUpdatesDownloaded();
                }
            }
        }

        protected virtual void RaiseNewUpdatesDownloaded()
        {
            NewUpdatesDownloaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies each server component and version into the persistence record types used by the
        /// local store, so both sides of the comparison share one shape. Files are typed as the
        /// base SoftwareFile, and supported ranges are copied into new lists.
        /// </summary>
        private static UpdatesList ConvertToUpdatesList(UpdateList serverUpdates)
        {
            var result = new UpdatesList();

            foreach (var updateComponent in serverUpdates.Components)
            {
                var component = new ComponentUpdates
                {
                    Name = updateComponent.Type,
                    LegicVersion = updateComponent.LegicVersion
                };
                result.Components.Add(component);

                foreach (var version in updateComponent.Versions)
                {
                    component.Versions.Add(new UpdateVersionPersistence
                    {
                        Name = version.Name,
                        Version = version.Version,
                        Component = updateComponent.Type,
                        Files = version.Files.Cast<SoftwareFile>().ToList(),
                        SupportedVersions = version.SupportedVersions.ToList()
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Downloads every file of one version into its own persistence under component/version,
        /// checking each MD5. The metadata, with Downloaded set, is saved only after all the files
        /// succeed.
        /// </summary>
        private async Task DownloadVersionAsync(SoftwareVersionInfo version, ComponentUpdates componentUpdate, double itemIncrement, ProgressReporter reporter)
        {
            // The component and version strings become directory names. If either is invalid, the
            // failure is logged and reported, and nothing is written.
            if (!IsContainedRelativePath(componentUpdate.Name) || !IsContainedRelativePath(version.Version))
            {
                var error = new IOException("Invalid component or version name " + componentUpdate.Name + " " + version.Version);
                Logger.Error(error, "Couldn't transfer {0} version {1}", componentUpdate.Name, version.Name);
                reporter.Progress?.ReportFailure(componentUpdate.Name + " " + version.Name, error);
                return;
            }

            var directory = Path.Combine(componentUpdate.Name, version.Version);
            var persistence = await _persistenceService.GetPersistenceAsync<UpdateVersionPersistence>(Path.Combine(directory, UpdateVersionPersistence.FileName));

            Logger.Debug("Downloading version {0} to {1}", version.Name, directory);
            reporter.Progress?.ReportNextPart(version.Name);

            try
            {
                foreach (var file in version.Files)
                {
                    Logger.Debug("Downloading file {0} from {1}", file.Filename, file.Uri);
                    // Progress advances before each file is fetched, so a version that fails
                    // midway keeps the increments for the files it started.
                    reporter.Increment(itemIncrement);

                    // File names also become paths inside the persistence; an invalid one aborts
                    // the whole version through the catch below.
                    if (!IsContainedRelativePath(file.Filename))
                    {
                        throw new IOException("Invalid file name " + file.Filename);
                    }

                    using (var httpClient = new HttpClient())
                    using (var input = await httpClient.GetStreamAsync(file.Uri))
                    using (var output = persistence.OpenAttachment(file.Filename, FileMode.Create, FileAccess.Write))
                    {
                        await input.CopyToAsync(output);
                    }

                    // The hash is computed from the stored copy, so a corrupt file stops the
                    // version before the next file starts.
                    await Task.Run(() => VerifyMd5Hash(persistence, file));
                }
            }
            catch (Exception e)
            {
                // Any network, storage or checksum failure removes this version's persistence and
                // reports the failure instead of throwing.
                Logger.Error(e, "Couldn't transfer {0} version {1}", componentUpdate.Name, version.Name);

                persistence.Delete(true);

                reporter.Progress?.ReportFailure(componentUpdate.Name + " " + version.Name, e);

                return;
            }
            

            // Only names and checksums are kept for the files; the download URIs are not stored.
            persistence.Value.Component = componentUpdate.Name;
            persistence.Value.LegicVersion = componentUpdate.LegicVersion;
            persistence.Value.Name = version.Name;
            persistence.Value.Version = version.Version;
            persistence.Value.Downloaded = true;
            persistence.Value.SupportedVersions = version.SupportedVersions;
            persistence.Value.Files = version.Files.ConvertAll(f => new SoftwareFile
            {
                Filename = f.Filename,
                Md5 = f.Md5
            });

            await persistence.SaveAsync();
        }

        /// <summary>
        /// Accepts a path only if it is non-empty, not rooted and has no ".." segment under either
        /// separator. For example, "tool/1.2" passes, while "", "/tool" and "a/../b" fail.
        /// </summary>
        private static bool IsContainedRelativePath(string path)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path))
            {
                return false;
            }

            return path.Split('\\', '/').All(part => part != "..");
        }

        /// <summary>
        /// Each hash byte becomes two lowercase hex digits (for example, 0x0A gives "0a"), so 16
        /// bytes give 32 characters. The result is compared with the expected value ignoring case,
        /// and a mismatch throws IOException.
        /// </summary>
        private void VerifyMd5Hash(IPersistence<UpdateVersionPersistence> persistence, SoftwareFileDownload file)
        {
            using (var md5 = MD5.Create())
            using (var reader = persistence.OpenAttachment(file.Filename, FileMode.Open, FileAccess.Read))
            {
                var builder = new StringBuilder(32);
                foreach (byte b in md5.ComputeHash(reader))
                {
                    builder.AppendFormat("{0:x2}", b);
                }

                if (!builder.ToString().Equals(file.Md5, StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException("Bad MD5 checksum, expected " + file.Md5 + " but got " + builder);
                }
            }
        }

        /// <summary>
        /// Holds the optional progress sink and the running total; Increment reports the new
        /// cumulative value, not the step.
        /// </summary>
        private class ProgressReporter
        {
            public ProgressReporter(IDownloadProgress progress)
            {
                Progress = progress;
            }

            public IDownloadProgress Progress { get; }

            public double Value { get; private set; }

            public void Increment(double increment)
            {
                Value += increment;
                Progress?.Report(Value);
            }
        }
    }
}
