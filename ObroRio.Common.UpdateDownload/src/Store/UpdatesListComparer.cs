/*
 * Works out how to turn a destination UpdatesList into the source one. Components are matched by
 * name, and versions inside a component by name; whatever must go is put into
 * DeleteFromDestination and whatever must come into AddToDestination, always as clones. A changed
 * version or component appears in both lists, the old copy to delete and the new copy to add. Both
 * result lists are cleared at the start of each Compare call, so read them before the next call.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.Common.UpdateDownload.Data;

namespace ObroRio.Common.UpdateDownload.Store
{
    public class UpdatesListComparer
    {
        /// <summary>
        /// When false, differences in SupportedVersions alone don't count as a change.
        /// </summary>
        private readonly bool _checkSupportedVersions;
        public UpdatesList DeleteFromDestination { get; } = new UpdatesList();
        public UpdatesList AddToDestination { get; } = new UpdatesList();

        public UpdatesListComparer(bool checkSupportedVersions = true)
        {
            _checkSupportedVersions = checkSupportedVersions;
        }

        public bool Compare(UpdatesList source, UpdatesList destination)
        {
            DeleteFromDestination.Components.Clear();
            AddToDestination.Components.Clear();

            foreach (var sourceComponent in source.Components)
            {
                var destinationComponent = destination.Components.FirstOrDefault(c => c.Name == sourceComponent.Name);
                if (destinationComponent == null)
                {
                    // A component missing from the destination is added whole, with all its
                    // versions.
                    AddToDestination.Components.Add(sourceComponent.Clone());
                }
                else
                {
                    Compare(sourceComponent, destinationComponent);
                }
            }

            // Destination components whose name isn't in the source are deleted whole.
            foreach (var destinationComponent in destination.Components.Where(d => source.Components.All(s => s.Name != d.Name)))
            {
                DeleteFromDestination.Components.Add(destinationComponent.Clone());
            }

            // True means the two lists already match and nothing needs to change.
            return DeleteFromDestination.Components.Count == 0 && AddToDestination.Components.Count == 0;
        }

        private static void AddVersion(UpdatesList list, UpdateVersionPersistence version)
        {
            var component = list.Components.FirstOrDefault(c => c.Name == version.Component);
            if (component == null)
            {
                // Entries created here carry no LegicVersion, unlike the component the version was
                // taken from.
                component = new ComponentUpdates
                {
                    Name = version.Component
                };
                list.Components.Add(component);
            }
            component.Versions.Add(version);
        }

        private void Compare(ComponentUpdates source, ComponentUpdates destination)
        {
            // A different LegicVersion replaces the whole component: every destination version is
            // deleted and every source version added, with no per-version check.
            if (source.LegicVersion != destination.LegicVersion)
            {
                DeleteFromDestination.Components.Add(destination.Clone());
                AddToDestination.Components.Add(source.Clone());
                return;
            }

            foreach (var sourceVersion in source.Versions)
            {
                // Only the first destination version with the same name is used as the match.
                var destinationVersion = destination.Versions.FirstOrDefault(v => v.Name == sourceVersion.Name);
                if (destinationVersion == null)
                {
                    AddVersion(AddToDestination, sourceVersion.Clone());
                }
                else
                {
                    Compare(sourceVersion, destinationVersion);
                }
            }

            foreach (var destinationVersion in destination.Versions.Where(d => source.Versions.All(s => s.Name != d.Name)))
            {
                AddVersion(DeleteFromDestination, destinationVersion.Clone());
            }
        }

        private void Compare(UpdateVersionPersistence source, UpdateVersionPersistence destination)
        {
            if (AreEqual(source, destination))
            {
                return;
            }

            // Example: destination version "v1" at Version 1.0 and source "v1" at 1.1 put the 1.0
            // copy into DeleteFromDestination and the 1.1 copy into AddToDestination.
            AddVersion(DeleteFromDestination, destination.Clone());
            AddVersion(AddToDestination, source.Clone());
        }

        private bool AreEqual(UpdateVersionPersistence source, UpdateVersionPersistence destination)
        {
            if (source.Version != destination.Version)
            {
                return false;
            }

            if (_checkSupportedVersions)
            {
                // Both lists are sorted by the same key so their stored order doesn't matter, then
                // compared pairwise with CompareVersionRange; lists of different lengths are
                // unequal.
                var isEqual = source.SupportedVersions
                                    .OrderBy(v => v.Minimum + v.Maximum)
                                    .SequenceEqual(destination.SupportedVersions.OrderBy(v => v.Minimum + v.Maximum), new CompareVersionRange());

                if (!isEqual)
                {
                    return false;
                }
            }

            // Files are sorted by MD5 and must match one to one in both file name and MD5.
            return source.Files
                         .OrderBy(f => f.Md5)
                         .SequenceEqual(destination.Files.OrderBy(f => f.Md5), new SoftwareFileComparer());
        }

        private class CompareVersionRange : IEqualityComparer<VersionRange>
        {
            public bool Equals(VersionRange x, VersionRange y)
            {
                return x.Minimum == y.Minimum && x.Maximum == y.Maximum;
            }

            public int GetHashCode(VersionRange obj)
            {
                return obj.Minimum.GetHashCode() ^ obj.Maximum.GetHashCode();
            }
        }

        private class SoftwareFileComparer : IEqualityComparer<SoftwareFile>
        {
            public bool Equals(SoftwareFile x, SoftwareFile y)
            {
                return x.Filename == y.Filename && x.Md5 == y.Md5;
            }

            public int GetHashCode(SoftwareFile obj)
            {
                return obj.Md5.GetHashCode();
            }
        }
    }
}
