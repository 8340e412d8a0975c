/*
 * Extends the shared mass-edit lookups for a lost Focus medium. It adds a plan's components as
 * FocusMechatronicComponent items and the allowed component ids for the medium given by
 * mediumToDeny.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.ReadStore.Components.Common;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Focus;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.LostMedium.Focus
{
    public interface IFocusLostMediumQuery : IMassEditQuery
    {
        IEnumerable<FocusMechatronicComponent> GetAllElectronicComponentsWithDetails(int lockingPlanId);
        IEnumerable<int> GetAllowedComponentsForMedium(int lockingPlanId, int mediumToDeny);
    }
}
