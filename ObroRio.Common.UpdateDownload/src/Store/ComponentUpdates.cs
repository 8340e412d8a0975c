/*
 * Groups the stored versions of one component under its name and LegicVersion; Clone builds a copy
 * whose Versions list holds clones of each version, so edits to the copy leave the original
 * untouched.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.Common.UpdateDownload.Store
{
    public class ComponentUpdates
    {
        public string Name { get; set; }
        public List<UpdateVersionPersistence> Versions { get; set; } = new List<UpdateVersionPersistence>();
        public string LegicVersion { set; get; }

        public ComponentUpdates Clone()
        {
            return new ComponentUpdates
            {
                Name = Name,
                LegicVersion = LegicVersion,
                Versions = Versions.Select(u => u.Clone()).ToList()
            };
        }
    }
}
