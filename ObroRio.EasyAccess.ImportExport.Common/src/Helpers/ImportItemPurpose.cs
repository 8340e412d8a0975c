/*
 * Tells whether an imported item may be added, updated, or either.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public enum ImportItemPurpose
    {
        AddOrUpdate,
        
        Add,
        
        Update
    }
}
