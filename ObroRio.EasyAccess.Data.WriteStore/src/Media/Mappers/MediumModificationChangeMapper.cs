using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Mappers
{
    /// <summary>
    /// The medium edits every philosophy records the same way; the derived mappers add their own
    /// to Map. An edit with no entry maps to Unknown and leaves no change record, as the depot,
    /// person and management status edits do.
    /// </summary>
    public abstract class MediumModificationChangeMapper : IMediumModificationToChangeTypeMapper
    {
        protected MediumModificationChangeMapper()
        {
            Map = new Dictionary<MediumModificationType, ChangeType>
            {
                { MediumModificationType.StartDate, ChangeType.Medium_StartDate },
                { MediumModificationType.StartDateActive, ChangeType.Medium_StartDateActive },
                { MediumModificationType.EndDate, ChangeType.Medium_EndDate },
                { MediumModificationType.EndDateActive, ChangeType.Medium_EndDateActive },
                { MediumModificationType.CollectEvents, ChangeType.Medium_CollectEvents },
                { MediumModificationType.CommunicationFunction, ChangeType.Medium_CommunicationFunction }
            };
        }

        protected Dictionary<MediumModificationType, ChangeType> Map { get; private set; }

        public ChangeType MapToChangeType(MediumModificationType modificationType)
        {
            ChangeType changeType;
            return Map.TryGetValue(modificationType, out changeType) ? changeType : ChangeType.No_Change;
        }
    }
}
