namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// Opens the printing options of the locking plan matrix.
    /// </summary>
    public interface IPrintLockingplanMatrix
    {
        void PrintLockinplanMatrix();
    }
}
