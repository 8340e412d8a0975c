namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// A main view from which the shell's matrix command prints the locking plan matrix.
    /// </summary>
    public interface ICanPrintLockinplanMatrix
    {
        void PrintLockinplanMatrix();
    }
}
