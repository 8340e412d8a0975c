/*
 * Combines the FocusMedium media mass-edit interfaces with the queries for allowed components,
 * denied components and time profiles. It adds a check for whether a locking plan has a Vnt.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus
{
    public interface IFocusMediaMassEditQuery : IMediaMassEditQuery<FocusMedium>,
        IDuplicationTemplateMediumQuery<FocusMedium>,
        IAllowedComponentsQuery,
        IMediumTimeProfileQuery,
        IDeniedComponentsQuery
    {
        bool ExistsVntInLockingPlan(int lockingPlanId);
    }
}
