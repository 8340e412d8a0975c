/*
 * Holds the Matrix table name, which MatrixConfiguration uses.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components
{
    class MatrixMapping
    {
        // Table
        public static readonly string MatrixTable = "Matrix";
    }
}
