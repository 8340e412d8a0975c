/*
 * Picks a supported culture, falling back to the first listed language code.
 */
using System.Globalization;

namespace ObroRio.OssAccess.Core.Extensions;

public static class CultureInfoExtension
{
    public static CultureInfo ValidOrDefault(this CultureInfo? cultureInfo,
                                             string[] languageCodes)
    {
        // The Name match is exact. With codes {"de-DE","en-US"}, a null or "fr-FR" culture yields
        // de-DE without user overrides, while "en-US" is returned unchanged. An empty array makes
        // First throw.
        return cultureInfo == null ||
               !languageCodes.Contains(cultureInfo.Name)
                   ? new CultureInfo(languageCodes.First(), false)
                   : cultureInfo;
    }
}
