/*
 * Exposes localized text as static properties, each one reading from the embedded resources by a
 * key equal to its own property name. All properties go through one shared ResourceManager that is
 * created on first use.
 */
using System.Resources;

namespace ObroRio.OssAccess.Localization.Strings
{
    /// <summary>
    /// Has no instance members, so every instance is identical and carries no state.
    /// </summary>
    public class CommonStrings
    {
        /// <summary>
        /// Reading the strings needs no instance, since every property is static.
        /// </summary>
        public CommonStrings()
        {

        }

        /// <summary>
        /// Stays null until ResourceManager is first read, then holds the manager for later reads.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// The resources embedded as ObroRio.OssAccess.Localization.Strings.CommonStrings, the same ones
        /// IStringLocalizer&lt;CommonStrings&gt; reads.
        /// </summary>
        public static ResourceManager ResourceManager => resourceManager ??= new ResourceManager(typeof(CommonStrings));

        /// <summary>
        /// Because of nameof, renaming a property also renames the key it looks up. GetString uses
        /// the current UI culture and returns null when no resource of that name is found in that
        /// culture or its fallbacks.
        /// </summary>
        public static string Add => ResourceManager.GetString(nameof(Add));
        public static string ComponentType => ResourceManager.GetString(nameof(ComponentType));
        public static string ConnectComponent => ResourceManager.GetString(nameof(ConnectComponent));
        public static string CTAConnectComponent => ResourceManager.GetString(nameof(CTAConnectComponent));
        public static string CTASearchMedium => ResourceManager.GetString(nameof(CTASearchMedium));
        public static string DateTime => ResourceManager.GetString(nameof(DateTime));
        public static string DoorGroup => ResourceManager.GetString(nameof(DoorGroup));
        public static string DoorId => ResourceManager.GetString(nameof(DoorId));
        public static string DoorName => ResourceManager.GetString(nameof(DoorName));
        public static string EnterDoorId => ResourceManager.GetString(nameof(EnterDoorId));
        public static string EnterDoorName => ResourceManager.GetString(nameof(EnterDoorName));
        public static string EnterUnlockTime => ResourceManager.GetString(nameof(EnterUnlockTime));
        public static string IdenticalDoorGroups => ResourceManager.GetString(nameof(IdenticalDoorGroups));
        public static string InvalidIntegerFormat => ResourceManager.GetString(nameof(InvalidIntegerFormat));
        public static string MediumSearch => ResourceManager.GetString(nameof(MediumSearch));
        public static string Select => ResourceManager.GetString(nameof(Select));
        public static string SerialNumber => ResourceManager.GetString(nameof(SerialNumber));
        public static string SiteId => ResourceManager.GetString(nameof(SiteId));
        public static string TimeExtended => ResourceManager.GetString(nameof(TimeExtended));
        /// <summary>
        /// Like the properties above, the value is looked up on every read and not cached here, so
        /// a change of the current UI culture between reads gives that culture's text.
        /// </summary>
        public static string UnlockTime => ResourceManager.GetString(nameof(UnlockTime));
    }
}
