/*
 * Adds three Focus Pro capability flags to the base medium rules that IMediaBusinessLogic returns.
 */
namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic
{
    public interface IFocusProMediumBusinessRules : IMediumBusinessRules
    {
        bool CanAssignAccessProfile { get; }

        bool IsValiditySupported { get; }

        bool IsValidationSupported { get; }
    }
}
