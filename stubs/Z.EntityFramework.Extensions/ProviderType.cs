// Stand-in for Z.EntityFramework.Extensions (Z.BulkOperations): the database provider a licence is
// asked about.
namespace Z.BulkOperations
{
    public enum ProviderType
    {
        SqlServer
    }
}
