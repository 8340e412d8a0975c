/*
 * Holds the Component table name and its key column.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components
{
    internal static class ComponentDbMapping
    {
        public static readonly string ComponentTable = "Component";

        /// <summary>
        /// nameof(Id) resolves to "Id".
        /// </summary>
        public static readonly string Id = nameof(Id);
    }
}
