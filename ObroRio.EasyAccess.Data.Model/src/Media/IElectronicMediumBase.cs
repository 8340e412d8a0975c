/*
 * Extends the general medium contract with what electronic media share: a numeric medium code, an
 * optional badge number, several identifiers kept as strings, a battery status switch and the
 * electronic components for which this medium is denied.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.Model.Media
{
    public interface IElectronicMediumBase : IMedium, IEntityWithLockingPlan<int>, IEntity<int>
    {
        bool DoesCollectBatteryStatus { get; set; }
        int MediumCode { get; set; }
        int? BadgeNumber { get; set; }
        string MyfareId { get; set; }
        string TransponderAws { get; set; }
        string ReserveId { get; set; }
        string UniqueIdMedium { get; set; }
        string LegicUid2 { get; set; }
        ICollection<ElectronicComponent> ElectronicComponentsWhichMediumIsDenied { get; set; }
    }
}
