namespace ObroRio.OssAccess.Domain.Communication;

using GalleTec.Peripheries.Connector.Abstractions;
using ObroRio.OssAccess.Domain.Devices.Models;

public static class PeripheralControllerExtensions
{
    /// <summary>
    /// This method does not conform to IIdenification.MatchesTo since the controllers mediums
    /// identity is a stamp that could be shorter than a passed in stamp.
    /// IIdentification<string>== will NOT work for this case.
    /// This method checks for the presents of the passed in stamp in the medium identity.
    /// The match succeeds if the passed in stamp is part of the controller medium stamp.
    /// This idea may be useful only for the identity type legic, since the identity type stamp has always the same length.
    /// </summary>
    public static bool MediumHasIdentety(this IPeripheralController peripheralController, Identifier identity)
    {
        var startupMedium = peripheralController.StartupMedium;
        // A medium that is not a StartupMedium yields an empty identifier, not null.
        Identifier controllerMediumIdentifier = startupMedium?.GetIdentifier();

        if (identity == default || controllerMediumIdentifier == default)
        {
            return false;
        }

        if (controllerMediumIdentifier.IsLegic)
        {
            return controllerMediumIdentifier.Identity.Length >= controllerMediumIdentifier.Identity.Length
                && controllerMediumIdentifier.Identity.Contains(identity.Identity);
        }

        // Non-LEGIC media need full equality of the identifiers.
        return controllerMediumIdentifier == identity;
    }
    
    /// <summary>
    /// A missing or foreign medium gives an empty identity with no key.
    /// </summary>
    public static Identifier GetIdentifier(this IStartupMedium startupMedium) =>
        (startupMedium as StartupMedium)?.Identifier ?? new (string.Empty, default);
    
    public static string GetUid(this IStartupMedium startupMedium) =>
        (startupMedium as StartupMedium)?.Uid ?? string.Empty;
    
    public static bool IsNeutral(this IStartupMedium startupMedium) =>
        (startupMedium as StartupMedium)?.IsNeutral ?? false;
}
