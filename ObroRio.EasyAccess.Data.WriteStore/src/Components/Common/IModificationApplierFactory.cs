/*
 * Builds two lookup tables keyed by modification type. One holds appliers for a single tracked
 * component entry, the other holds appliers that update many component ids at once.
 */
using ObroRio.EasyAccess.Data.WriteStore.Appliers.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.Common
{
    public interface IModificationApplierFactory
    {
        IDictionary<ElectronicComponentModificationType, IElectronicComponentModificationApplier>
            CreateApplier();

        IDictionary<ElectronicComponentModificationType, IElectronicComponentGroupModificationApplier>
            CreateGroupApplier();
    }
}
