/*
 * Extends the shared mass-edit lookups for Standard components with a locking plan's components as
 * StandardMechatronicComponent items and all of that plan's electronic media.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.ReadStore.Components.Common;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Standard;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Components.Standard
{
    public interface IStandardElectronicComponentMassEditQuery : IMassEditQuery
    {
        IEnumerable<StandardMechatronicComponent> GetAllElectronicComponentsWithDetails(int lockingPlanId);
        IEnumerable<ElectronicMediumBase> GetAllElectronicMedia(int lockingPlanId);
    }
}
