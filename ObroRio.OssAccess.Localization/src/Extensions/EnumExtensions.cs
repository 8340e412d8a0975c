/*
 * Builds localizer keys by joining an enum's type name and value name.
 */
using System;

namespace ObroRio.OssAccess.Localization.Extensions;

public static class EnumExtensions
{
    public static string ToLocalizerKey(this Enum e)
    {
        // For example, Color.Red gives "ColorRed", with no separator between the parts.
        return e.GetType().Name + e?.ToString();
    }
}
