/*
 * Holds string constants used as keys; two constant names carry a Show prefix that their string
 * values do not.
 */
namespace ObroRio.EasyAccess.Presentation.Visualization
{
    public static class ContextMenuFocusKeys
    {
        public const string ShowAllowedMedia = "AllowedMedia";
        public const string ShowAccessProfiles = "AccessProfiles";
        public const string BlockedMedia = "BlockedMedia";
        public const string DoorGroup = "DoorGroup";
        public const string ComponentTimeProfile = "ComponentTimeProfile";
    }
}
