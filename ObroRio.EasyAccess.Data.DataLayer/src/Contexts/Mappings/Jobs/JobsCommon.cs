/*
 * Holds the database schema name for job tables.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Jobs
{
    internal static class JobsCommon
    {
        public static readonly string Schema = "Jobs";
    }
}
