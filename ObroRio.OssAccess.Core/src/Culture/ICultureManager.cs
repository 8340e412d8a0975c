namespace ObroRio.OssAccess.Core.Culture;

/// <summary>Provides utility methods for managing the culture of an application.</summary>
public interface ICultureManager
{
    /// <summary>Updates the ambient culture for all (current and new) threads.</summary>
    /// <remarks>
    /// This method is preferred over directly modifying CultureInfo.CurrentCulture
    /// and CultureInfo.CurrentUICulture values.
    /// CultureInfo.DefaultThreadCurrentCulture and
    /// CultureInfo.DefaultThreadCurrentUICulture are set to the configured culture.
    /// </remarks>
    void ApplyCurrentCulture();
}
