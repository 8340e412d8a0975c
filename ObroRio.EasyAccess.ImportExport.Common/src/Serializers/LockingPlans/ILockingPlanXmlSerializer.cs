/*
 * Reads and writes Lockingplan entities and takes the current user's login through SetCurrentUser.
 */
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.LockingPlans
{
    public interface ILockingPlanXmlSerializer : IMainEntityXmlSerializer<Lockingplan>
    {
        void SetCurrentUser(string currentUserLogin);
    }
}
