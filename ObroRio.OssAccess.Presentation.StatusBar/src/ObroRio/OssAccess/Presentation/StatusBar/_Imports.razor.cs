namespace ObroRio.OssAccess.Presentation.StatusBar;

public partial class _Imports
{
}
