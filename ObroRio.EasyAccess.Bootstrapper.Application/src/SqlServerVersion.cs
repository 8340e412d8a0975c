/*
 * Edition of the program's own SQL Server Express instance, or none found.
 */
namespace ObroRio.EasyAccess.Bootstrapper.Application
{
    public enum SqlServerVersion
    {
        NotInstalled,
        SqlExpress2012,
        SqlExpress2019
    }
}
