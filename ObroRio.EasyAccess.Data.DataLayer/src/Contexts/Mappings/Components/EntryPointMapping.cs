/*
 * Holds the EntryPoint table name.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components
{
    class EntryPointMapping
    {
        // Table
        public static readonly string EntryPointTable = "EntryPoint";
    }
}
