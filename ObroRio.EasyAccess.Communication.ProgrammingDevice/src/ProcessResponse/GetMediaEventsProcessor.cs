/*
 * Imports media events from a programming-device response. Process builds and parses a
 * GetMediaEventsResponse, then passes its BinaryEvents to the inherited ImportEventsTransactions
 * with a selector that picks ImportEvents. The parsed response is returned. The constructor only
 * forwards its dependencies to the base class.
 */
using System.Xml.Linq;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    public class GetMediaEventsProcessor : EventsTransactionsProcessor, IProcessResponse
    {
        public GetMediaEventsProcessor(IJobTransactionScope transactionScope, ITransactionCleanUpManager transactionCleanupManager, ICurrentUserManager userManager, ILogger logger) : 
            base(transactionScope, transactionCleanupManager, userManager, logger)
        {}

        #region IProcessResponse

        public PacketBaseRx Process(PacketBaseTx requestCall, XElement responseData)
        {

            var response = new GetMediaEventsResponse(responseData);
            response.Parse();

            // analyze 'responseData' and make importing of all events
            ImportEventsTransactions(response.BinaryEvents,  x=> x.ImportEvents);

            return response;
        }

        #endregion
    }
}
