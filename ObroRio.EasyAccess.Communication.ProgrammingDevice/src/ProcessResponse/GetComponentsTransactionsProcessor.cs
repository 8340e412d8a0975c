/*
 * Parses a component transactions response and imports its binary event records through the base
 * class's transaction scope. The parsed response is returned after the import, and a parse or
 * import failure propagates to the caller.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    using System.Xml.Linq;

    using Common.Services;
    using Common.Services.Security;
    using Common.Services.Transactions;

    using Helpers;

    using Packets;

    using Utility.Logging;

    /// <summary>
    /// Processes the component transactions response and imports the received transactions.
    /// </summary>
    public class GetComponentsTransactionsProcessor : EventsTransactionsProcessor, IProcessResponse
    {
        public GetComponentsTransactionsProcessor(
            IJobTransactionScope transactionScope,
            ITransactionCleanUpManager transactionCleanupManager,
            ICurrentUserManager userManager,
            ILogger logger)
            : base(transactionScope, transactionCleanupManager, userManager, logger)
        {
        }

        public PacketBaseRx Process(PacketBaseTx requestCall, XElement responseData)
        {
            var device = new GetComponentsTransactionsResponse(responseData);
            device.Parse();

            // The selector picks the manager's ImportTransactions method, and an empty
            // BinaryEvents list returns without opening a scope.
            this.ImportEventsTransactions(device.BinaryEvents, m => m.ImportTransactions);
            return device;
        }
    }
}
