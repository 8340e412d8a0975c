/*
 * Holds one grid row for a mechanical component: copied values such as its id, cylinder number,
 * article number and descriptions, next to the component, entry point, concept position,
 * hierarchy, electronic component and status objects they belong to.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components
{
    public class MechanicalComponentGridRowItem
    {
        public int Id { get; set; }

        public int CylinderNumber { get; set; }

        public int? ConceptPositionId { get; set; }

        /// <summary>
        /// Door number and room name are taken from the entry point and stay null when the
        /// component has none.
        /// </summary>
        public string DoorNumber { get; set; }

        public string RoomName { get; set; }

        public Model.Components.MechanicalComponent MechanicalComponent { get; set; }

        public Model.Components.EntryPoint EntryPoint { get; set; }

        public Model.Components.ConceptPosition ConceptPosition { get; set; }

        public string ArticleNumber { get; set; }

        public string Description1 { get; set; }

        public string Description2 { get; set; }

        public Model.Components.Hierarchy Hierarchy { get; set; }

        public Model.Components.ElectronicComponent ElectronicComponent { get; set; }

        public Model.Components.ComponentStatus Status { get; set; }
    }
}
