/*
 * Extends the shared mass-edit lookups for FocusPro components. Per locking plan it adds the
 * components as FocusProMechatronicComponent items, the door groups and the media for a dialog
 * list. It also adds id-to-name tables for battery-off states and validation modes, which take no
 * plan id.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.ReadStore.Components.Common;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Components.FocusPro
{
    public interface IFocusProElectronicComponentMassEditQuery : IMassEditQuery
    {
        IEnumerable<FocusProMechatronicComponent> GetAllElectronicComponentsWithDetails(int lockingPlanId);
        IEnumerable<DoorGroup> GetDoorGroupsInCurrentLockingPlan(int lockingPlanId);
        IEnumerable<ElectronicMediumBase> GetElectronicMediaForDialogList(int lockingPlanId);
        Dictionary<int, string> GetBatteryOffStates();
        Dictionary<int, string> GetValidationModes();
    }
}
