/*
 * Selects the module for which IJobTransactionScope.BeginLifetime starts a new transaction
 * lifetime.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers
{
    public enum TransactionScopeKind
    {
        NotSpecified,
        Transactions,
        Components,
        Media,
        RevertOperation,
        Uiu,
        Vnt
    }
}
