namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// A main view whose grid the shell's export command can export.
    /// </summary>
    public interface ICanExportGrid
    {
        void ExportToXls();
    }
}
