// Stand-in for DevExpress 17.2 data (DevExpress.Data, DevExpress.XtraEditors.DXErrorProvider): the column
// sort order and the error kind of a validation error.
namespace DevExpress.Data
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType
    {
        None,
        Default,
        Information,
        Warning,
        Critical
    }
}
