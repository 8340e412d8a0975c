/*
 * Holds the DoorGroup table name and the names of the join table that links door groups to
 * electronic components.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components
{
    internal static class DoorGroupDbMapping
    {
        // Table
        public static readonly string DoorGroupTable = "DoorGroup";
        // DoorGroups to Electronic Components
        public static readonly string ElectronicComponentsTable = "DoorGroups_ElectronicComponents";
        /// <summary>
        /// The two key columns of DoorGroups_ElectronicComponents, one for each side of the link.
        /// </summary>
        public static readonly string ElectronicComponentsDoorGroupId = "DoorGroupId";
        public static readonly string ElectronicComponentsComponentId = "ElectronicComponentId";
    }
}
