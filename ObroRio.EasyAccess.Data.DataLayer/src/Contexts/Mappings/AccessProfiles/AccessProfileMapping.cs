/*
 * Collects table and column names for access profiles in one place. It covers the AccessProfile
 * table itself and the join tables that link access profiles to media, door groups, allowed
 * components and denied components. Each join table has a name plus two key-column names, one for
 * each side of the link. Configurations use these names in place of string literals.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.AccessProfiles
{
    class AccessProfileMapping
    {
        // Table
        public static readonly string AccessProfileTable = "AccessProfile";
        // Id
        public static readonly string Id = "Id";
        // OwnerType Column
        public static readonly string OwnerTypeId = "OwnerTypeId";
        // Medium to AccessProfile
        public static readonly string AssignedMediaTable = "Media_AccessProfiles";
        /// <summary>
        /// The access-profile key column of Media_AccessProfiles. Its text differs from the
        /// AccessProfileId columns of the other join tables, so it cannot share their constant.
        /// </summary>
        public static readonly string AssignedMediaAccessProfileId = "AccesProfileId";
        public static readonly string AssignedMediaMediumId = "MediumId";
        // DoorGroup to AccessProfile
        public static readonly string DoorGroupsTable = "DoorGroups_AccessProfiles";
        /// <summary>
        /// The door-group join table has its own constants even where the text matches the other
        /// join tables, so each link can be renamed on its own.
        /// </summary>
        public static readonly string DoorGroupsAccessProfileId = "AccessProfileId";
        public static readonly string DoorGroupsDoorGroupId = "DoorGroupId";
        // AllowedComponent to AccessProfile
        public static readonly string AllowedComponentsTable = "AllowedComponents_AccessProfiles";
        public static readonly string AllowedComponentsAccessProfileId = "AccessProfileId";
        public static readonly string AllowedComponentsComponentId = "ComponentId";
        // DeniedComponent to AccessProfile
        public static readonly string DeniedComponentsTable = "DeniedComponents_AccessProfiles";
        public static readonly string DeniedComponentsAccessProfileId = "AccessProfileId";
        public static readonly string DeniedComponentsComponentId = "ComponentId";
        // MediumTimeprofile column
        public static readonly string MediumTimeProfileId = nameof(MediumTimeProfileId);
    }
}
