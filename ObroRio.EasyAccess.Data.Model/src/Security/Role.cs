/*
 * Lookup rows for user roles. The constants are the fixed, code-assigned Ids of the five role
 * rows, used as User.RoleId values.
 */
namespace ObroRio.EasyAccess.Data.Model.Security
{
    public class Role : LocalizationKeyCodeTable
    {
        public const int Reader = 1;
        public const int MediaManager = 2;
        public const int PersonsManager = 3;
        public const int LockingPlanManager = 4;
        public const int Administrator = 5;
    }
}
