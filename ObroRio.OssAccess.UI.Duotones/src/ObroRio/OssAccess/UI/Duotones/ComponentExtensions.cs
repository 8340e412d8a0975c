/*
 * Maps each ComponentType to an icon name taken from Icons and to a fixed text key. Both switch
 * expressions fall back to a default for any value they do not list: Icons.Warning for the icon
 * and "UdefinedComponentType" for the key. A new enum member needs a case in both methods, or it
 * silently gets those defaults.
 */
using ObroRio.OssAccess.Domain.Core.Entities.Components;

namespace ObroRio.OssAccess.UI.Duotones;

public static class ComponentExtensions
{
    /// <summary>
    /// Several types share one icon. For example, ReaderCompact, ReaderSecurityAntenna and
    /// ReaderSecurity all yield "reader-wall", and DigiGrip and SecurityFitting both yield the
    /// generic "component" icon.
    /// </summary>
    public static string ToIconString(this ComponentType componentType)
    {
        return componentType switch
        {
            ComponentType.Knob => Icons.Knob,
            ComponentType.ReaderPress => Icons.ReaderPress,
            ComponentType.Polyboard => Icons.Mechatronic,
            ComponentType.ReaderCompact or ComponentType.ReaderSecurityAntenna or ComponentType.ReaderSecurity => Icons.ReaderWall,
            ComponentType.DigiGrip or ComponentType.SecurityFitting => Icons.Component,
            _ => Icons.Warning
        };
    }

    /// <summary>
    /// Each listed type gets its own key, but two keys differ from the enum name: Knob returns
    /// "DigiKnob" and ReaderPress returns "DigiHandle".
    /// </summary>
    public static string ToLocalizerString(this ComponentType componentType)
    {
        return componentType switch
        {
            ComponentType.Knob => "DigiKnob",
            ComponentType.ReaderPress => "DigiHandle",
            ComponentType.Polyboard => "Polyboard",
            ComponentType.SecurityFitting => "SecurityFitting",
            ComponentType.DigiGrip => "DigiGrip",
            ComponentType.ReaderCompact => "ReaderCompact",
            ComponentType.ReaderSecurityAntenna => "ReaderSecurityAntenna",
            ComponentType.ReaderSecurity => "ReaderSecurity",
            _ => "UdefinedComponentType"
        };
    }
}
