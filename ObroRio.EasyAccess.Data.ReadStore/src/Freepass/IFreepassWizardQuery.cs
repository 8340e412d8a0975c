/*
 * Declares one query that returns a locking plan's electronic components as MechatronicComponent
 * items for the freepass wizard.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Data.ReadStore.Freepass
{
    public interface IFreepassWizardQuery
    {
        IEnumerable<MechatronicComponent> GetAllElectronicComponents(int lockingPlanId);
    }
}
