/*
 * Integer action constants that AdminActionSet reads by reflection and LockingPlanManagerActionSet
 * references directly.
 */
namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    public class LockingPlanActions
    {
        public const int FourEyesRuleUpdate = 15002;
        public const int TransactionsFourEyesRuleUpdate = 15003;
        public const int PrintLockingPlanMatrix = 15004;
    }
}
