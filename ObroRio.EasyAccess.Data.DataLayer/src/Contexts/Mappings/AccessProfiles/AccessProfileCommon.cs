/*
 * Holds the database schema name used for access-profile tables.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.AccessProfiles
{
    class AccessProfileCommon
    {
        public static readonly string Schema = "AccessProfiles";
    }
}
