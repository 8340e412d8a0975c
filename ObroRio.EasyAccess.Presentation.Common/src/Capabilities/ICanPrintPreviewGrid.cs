namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// A main view whose grid the shell's print preview command can print.
    /// </summary>
    public interface ICanPrintPreviewGrid
    {
        void ShowPrintPreview();
    }
}
