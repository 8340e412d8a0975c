/*
 * Describes one recorded change to an entity with an int id: the change type as a plain int, the
 * old and new values as text, the user, the time stamp and a group Guid.
 */
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using System;

namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    public interface IChange: IEntity<Int32>
    {
        System.Guid ChangeGroupId { get; set; }
        int ChangeTypeId { get; set; }
        int EntityId { get; set; }
        string OriginalValue { get; set; }
        string NewValue { get; set; }
        string User { get; set; }
        DateTime TimeStamp { get; set; }

    }
}
