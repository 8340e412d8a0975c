/*
 * Holds the per-component update lists; Clone gives a deep copy by cloning every ComponentUpdates
 * through ConvertAll.
 */
using System.Collections.Generic;

namespace ObroRio.Common.UpdateDownload.Store
{
    public class UpdatesList
    {
        public UpdatesList Clone()
        {
            return new UpdatesList
            {
                Components = Components.ConvertAll(c => c.Clone())
            };
        }

        public List<ComponentUpdates> Components { get; set; } = new List<ComponentUpdates>();
    }
}
