namespace ox.SpeedyMatrix.EasyAccess.My
{
    /// <summary>
    /// The My.Application object that a Visual Basic project gets from its compiler.
    /// </summary>
    [global::Microsoft.VisualBasic.HideModuleName()]
    [global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
    internal sealed class MyProject
    {
        internal static MyApplication Application { get; } = new MyApplication();
    }
}
