/*
 * Holds two optional read-only lists, of medium ids and of component ids, for filtering media
 * components; each is null when omitted.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Presentation.Common.Filters
{
    public class MediaComponentsFilter
    {
        public MediaComponentsFilter(IReadOnlyList<int> mediumIds = null, IReadOnlyList<int> componentIds = null)
        {
            MediumIds = mediumIds;
            ComponentIds = componentIds;
        }

        public IReadOnlyList<int> MediumIds { get; }
        public IReadOnlyList<int> ComponentIds { get; }
    }
}
