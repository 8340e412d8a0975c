/*
 * Fixed capability answers for one older medium kind. Every feature flag reports supported, while
 * events are reported as not supported at all.
 */
namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility
{
    public class ComfortMediumBusinessRules : IStandardFocusMediumBusinessRules
    {
        public bool IsScListeSupported
        {
            get { return true; }
        }

        public bool IsTimeProfileSupported
        {
            get { return true; }
        }

        public bool IsStartEndDateSupported
        {
            get { return true; }
        }

        public bool IsCommunicationSupported
        {
            get { return true; }
        }

        public bool IsNetFunctionSupported
        {
            get { return true; }
        }

        public bool IsTransactionFunctionSupported
        {
            get { return true; }
        }

        /// <summary>
        /// This is the only answer in which these rules differ from FocusMediumBusinessRules, which
        /// reports battery warning and transaction events.
        /// </summary>
        public EventsSupport EventsSupport
        {
            get { return EventsSupport.NotSupported; }
        }
    }
}
