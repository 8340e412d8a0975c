/*
 * Holds the shared primary-key column name, "Id".
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings
{
    internal static class CommonDbMapping
    {
        public static readonly string Id = "Id";
    }
}
