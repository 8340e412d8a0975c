/*
 * Rules for the free pass off medium. Every capability flag answers false and events are not
 * supported. The answers match those of the battery change, initialization, mutation and removal
 * rules.
 */
namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic
{
    public class FreePassOffMediumBusinessRules : IFocusProMediumBusinessRules
    {
        public bool CanAssignAccessProfile
        {
            get { return false; }
        }

        public bool IsCommunicationSupported
        {
            get { return false; }
        }

        public bool IsValiditySupported
        {
            get { return false; }
        }

        public bool IsValidationSupported
        {
            get { return false; }
        }

        public EventsSupport EventsSupport
        {
            get { return EventsSupport.NotSupported; }
        }
    }
}
