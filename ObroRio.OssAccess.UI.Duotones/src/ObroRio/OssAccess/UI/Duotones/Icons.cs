/*
 * Holds icon asset names and two asset folder paths as static readonly strings. The names are
 * bare, with no folder or extension, and both paths end in a slash, so a name can be appended
 * directly. ComponentExtensions.ToIconString returns values from this class, which works because a
 * switch expression arm may yield a readonly field.
 */
namespace ObroRio.OssAccess.UI.Duotones;

public static class Icons
{
    /// <summary>
    /// These paths are relative, with no leading slash.
    /// </summary>
    public static readonly string IconPath = "jarvis-resource/assets/icons/";
    public static readonly string ImagePath = "jarvis-resource/assets/img/";

    /// <summary>
    /// The mini icons use underscores while the rest use hyphens. MiniInfo and MiniInformation are
    /// separate values, not aliases.
    /// </summary>
    public static readonly string MiniCheck = "mini_check";
    public static readonly string MiniDecline = "mini_decline";
    public static readonly string MiniInfo = "mini_info";
    public static readonly string MiniInformation = "mini_information";
    public static readonly string MiniWarning = "mini_warning";
    public static readonly string MiniWifi = "mini_wifi";

    public static readonly string Add = "add";
    public static readonly string Back = "back";
    /// <summary>
    /// The field names and values differ here: Backup is "backup01" and Backup2 is "backup02".
    /// </summary>
    public static readonly string Backup = "backup01";
    public static readonly string Backup2 = "backup02";
    public static readonly string BatteryChange = "battery-change";
    public static readonly string CableConnection = "cable-connection";
    public static readonly string Check = "check";
    public static readonly string Chevron = "chevron";
    public static readonly string Close = "close";
    public static readonly string Component = "component";
    public static readonly string ComponentConnected = "component-connected";
    public static readonly string Delete = "delete";
    public static readonly string Disassembly = "disassembly";
    public static readonly string Dropdown = "dropdown";
    public static readonly string Edit = "edit";
    public static readonly string Error = "error";
    public static readonly string Filter = "filter";
    public static readonly string Info = "info";
    public static readonly string Initialize = "initialize";
    public static readonly string JarvisActive = "jarvis-active";
    public static readonly string KebabMenu = "kebab-menu";
    public static readonly string Knob = "knob";
    public static readonly string Mechatronic = "mechatronic";
    public static readonly string Plus = "plus";
    /// <summary>
    /// Battery levels exist only as these six steps (0, 15, 30, 50, 85, 100). A caller showing a
    /// charge must pick one of them itself.
    /// </summary>
    public static readonly string Power0 = "power0";
    public static readonly string Power15 = "power15";
    public static readonly string Power30 = "power30";
    public static readonly string Power50 = "power50";
    public static readonly string Power85 = "power85";
    public static readonly string Power100 = "power100";
    public static readonly string PowerCharge = "power-charge";
    public static readonly string ProjectAdd = "project-add";
    public static readonly string ReaderHardware = "reader-hardware";
    public static readonly string ReaderPress = "reader-press";
    public static readonly string ReaderWall = "reader-wall";
    public static readonly string Recovery = "recovery";
    public static readonly string Stamp = "stamp";
    public static readonly string SeaNews = "seanews";
    public static readonly string ServiceCard = "service-card";
    public static readonly string Settings = "settings";
    public static readonly string Site = "site";
    /// <summary>
    /// The value is spelled "synchronise" although the field name is Synchronize, and it is the
    /// value that is used as the icon name.
    /// </summary>
    public static readonly string Synchronize = "synchronise";
    public static readonly string Warning = "warning";
    public static readonly string Wifi = "wifi";

    public static readonly string Search = "search";

    /// <summary>
    /// Unlike the rest of the class, this group is not in alphabetical order with the fields above.
    /// </summary>
    public static readonly string ComponentConnect = "component-connect";
    public static readonly string JarvisConnect = "jarvis-connect";
    public static readonly string JarvisError = "jarvis-error";
    public static readonly string JarvisSuccess = "jarvis-success";
    public static readonly string LogoJarvis = "logo-jarvis";
    public static readonly string MediumScan = "medium-scan";
    public static readonly string SearchConnection = "search-connection";
}
