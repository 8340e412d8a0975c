/*
 * String helpers that turn backslashes into forward slashes for storage ids, collapse blank
 * strings to null, look up service stamps, and convert hexadecimal credential ids to decimal.
 */
using System.Numerics;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Models;

namespace ObroRio.OssAccess.Core.Extensions;

public static class StringExtensions
{
    public static string ToLiteDbFileStorageId(this string path) { return path.Replace("\\", "/") ?? ""; }

    public static string? NullIfWhiteSpaceOrEmpty(this string value)
    {
        return string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value)
                   ? null
                   : value;
    }

    public static string? FindServiceStamp(this string stamp)
    {
        // An unknown stamp gives null instead of throwing.
        if(!ApplicationInformation.ServiceStamps.TryGetValue(stamp, out var serviceStamp))
            return null;

        return serviceStamp;
    }
    
    public static string GetCredentialIdToDecimalOrDefault(this string credentialId, MediumIdFormats? mediumIdFormat)
    {
        if (mediumIdFormat == MediumIdFormats.Hexadecimal)
        {
            // The "00" prefix keeps the value positive, because AllowHexSpecifier treats a leading
            // digit of 8 or higher as a sign. "FF" alone would parse to -1, while "00FF" gives
            // 255.
            BigInteger bigInt = BigInteger.Parse("00" + credentialId, System.Globalization.NumberStyles.AllowHexSpecifier);
            return bigInt.ToString();
        }

        // Any other format, including a null format, returns the id unchanged.
        return credentialId;
    }
}
