using System.Collections.Generic;
using System.Linq;

namespace ObroRio.EasyAccess.Presentation.Media.Messages
{
    /// <summary>
    /// Represents a message for closing the MediumMassEdit.
    /// </summary>
    public class MediaMassEditCloseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaMassEditCloseMessage" /> class.
        /// </summary>
        /// <param name="updatedMediaIds">The media ids that was modified.</param>
        public MediaMassEditCloseMessage(IEnumerable<int> updatedMediaIds)
        {
            // ToList takes a snapshot now, so receivers see the ids as they were at send time, and
            // a null argument throws here.
            UpdatedMediaIdList = updatedMediaIds.ToList();
        }

        /// <summary>
        /// Gets the updated media id list.
        /// </summary>
        public IEnumerable<int> UpdatedMediaIdList { get; private set; }
    }
}
