/*
 * Rules for the full-featured medium. It can take an access profile, supports communication,
 * validity and validation, and reports both battery warning and transaction events, combined as
 * flags.
 */
namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic
{
    public class FocusProMediumBusinessRules : IFocusProMediumBusinessRules
    {
        public bool CanAssignAccessProfile
        {
            get { return true; }
        }

        public bool IsCommunicationSupported
        {
            get { return true; }
        }

        public bool IsValiditySupported
        {
            get { return true; }
        }

        public bool IsValidationSupported
        {
            get { return true; }
        }

        public EventsSupport EventsSupport
        {
            get { return EventsSupport.BatteryWarning | EventsSupport.Transaction; }
        }
    }
}
