/*
 * Extends the shared mass-edit lookups for Focus components. It adds a plan's components as
 * FocusMechatronicComponent items and the electronic media for a dialog list, both scoped by
 * locking plan id.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.ReadStore.Components.Common;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Focus;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Components.Focus
{
    public interface IFocusElectronicComponentMassEditQuery : IMassEditQuery
    {
        IEnumerable<FocusMechatronicComponent> GetAllElectronicComponentsWithDetails(int lockingPlanId);
        IEnumerable<ElectronicMediumBase> GetElectronicMediaForDialogList(int lockingPlanId);
    }
}
