/*
 * Holds the MechanicalComponent table name.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components
{
    internal static class MechanicalComponentDbMapping
    {
        public static readonly string MechanicalComponentTable = "MechanicalComponent";
    }
}
