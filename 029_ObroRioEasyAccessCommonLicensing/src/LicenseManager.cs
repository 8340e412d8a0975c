using Logico.Navision.Components;

namespace ObroRio.EasyAccess.Common.Licensing
{
    /// <summary>
    /// Possible outcomes of activating a license on a client.
    /// </summary>
    public enum ActivationResult
    {
        ActivationSuccessful,
        LicenseKeyIsWrong,
        SingleUserLicenseIsAlreadyUsed,
        NeedsPermissionToOverwriteLicense,
        LicenseIsAlreadyActivatedOnClient,
        MultiUserCannotBeOverwritten
    }

    /// <summary>
    /// Possible outcomes of deactivating a license on a client.
    /// </summary>
    public enum DeactivationResult
    {
        DeactivationSuccessful,
        DeactivationFailed,
    }
}
