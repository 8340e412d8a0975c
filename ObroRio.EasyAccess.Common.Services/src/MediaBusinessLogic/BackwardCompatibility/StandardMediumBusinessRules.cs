/*
 * Fixed answers for the most limited older medium kind. Only the SC list and communication are
 * reported supported, and no events are supported.
 */
namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility
{
    public class StandardMediumBusinessRules : IStandardFocusMediumBusinessRules
    {
        public bool IsScListeSupported
        {
            get { return true; }
        }

        public bool IsTimeProfileSupported
        {
            get { return false; }
        }

        public bool IsStartEndDateSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Communication is supported here even though net and transaction functions are not, so
        /// callers must test each flag on its own rather than infer one from another.
        /// </summary>
        public bool IsCommunicationSupported
        {
            get { return true; }
        }

        public bool IsNetFunctionSupported
        {
            get { return false; }
        }

        public bool IsTransactionFunctionSupported
        {
            get { return false; }
        }

        public EventsSupport EventsSupport
        {
            get { return EventsSupport.NotSupported; }
        }
    }
}
