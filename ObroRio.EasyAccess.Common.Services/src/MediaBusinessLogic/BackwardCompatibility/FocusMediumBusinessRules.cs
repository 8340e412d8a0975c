/*
 * Fixed capability answers for one older medium kind. It supports every feature flag and reports
 * both battery warning and transaction events.
 */
namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility
{
    public class FocusMediumBusinessRules : IStandardFocusMediumBusinessRules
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

        public EventsSupport EventsSupport
        {
            // The two values are combined with a bitwise OR, so a bitwise AND test for either one
            // finds it set.
            get { return EventsSupport.BatteryWarning | EventsSupport.Transaction; }
        }
    }
}
