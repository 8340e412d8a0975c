using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Models;
using System.Globalization;
using System.Linq;

namespace ObroRio.OssAccess.Core.Culture;

/// <summary>Provides utility methods for managing the culture of an application.</summary>
public class CultureManager : ICultureManager
{
    private readonly ISettingsService settingsService;
    /// <summary>
    /// Instantiates this as a new instance.
    /// </summary>
    public CultureManager(ISettingsService settingsService)
    {
        this.settingsService = settingsService;
    }
    /// <summary>Updates the ambient culture for all (current and new) threads.</summary>
    /// <remarks>
    /// This method is preferred over directly modifying CultureInfo.CurrentCulture
    /// and CultureInfo.CurrentUICulture values.
    /// The culture is taken from the settings, falling back to the first available language;
    /// CultureInfo.DefaultThreadCurrentCulture and
    /// CultureInfo.DefaultThreadCurrentUICulture are set to it.
    /// </remarks>
    public void ApplyCurrentCulture()
    {
        // Only a null CultureName triggers the fallback to the first language code. If no codes
        // are available, First throws InvalidOperationException.
        var cultureInfo = new CultureInfo(this.settingsService.Get().CultureName ?? ApplicationInformation.AvailableLanguageCodes.First());
        // Setting the defaults, not CurrentCulture, lets threads started later pick up the
        // culture. Both get one instance so formatting and resources agree.
        CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
        CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
    }
}
