/*
 * Declares the result codes returned by license activation and deactivation.
 */
using Logico.Navision.Components;

namespace ObroRio.EasyAccess.Common.Licensing
{
    public enum ActivationResult
    {
        ActivationSuccessful,
        LicenseKeyIsWrong,
        SingleUserLicenseIsAlreadyUsed,
        NeedsPermissionToOverwriteLicense,
        LicenseIsAlreadyActivatedOnClient,
        MultiUserCannotBeOverwritten,
        /// <summary>
        /// The first six members take the implicit values 0 to 5, so the explicit 6 continues the
        /// numbering without a gap.
        /// </summary>
        AlreadyActivated = 6,
        AlreadyInUse = 7,
        CannotChange = 8,
        CorruptedLicenceKey = 9,
        Current = 10,
        InvalidLicenceKey = 11,
        InvalidLicense = 12,
        LicenseAlreadyActive = 13,
        LicenseExpired = 14,
        LicenseNotFound = 15,
        Other = 16,
        Success = 17
    }

    public enum DeactivationResult
    {
        DeactivationSuccessful,
        DeactivationFailed,
        /// <summary>
        /// DeactivationSuccessful and DeactivationFailed are implicitly 0 and 1, so the explicit
        /// values start at 2.
        /// </summary>
        CommunicationError = 2,
        Current = 3,
        NoLicenseFound = 4,
        Success = 5
    }
}
