/*
 * Holds the Components schema name, which MatrixConfiguration uses for the Matrix table.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components
{
    internal static class ComponentCommon
    {
        public static readonly string Schema = "Components";
    }
}
