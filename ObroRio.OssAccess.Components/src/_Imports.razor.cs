namespace ObroRio.OssAccess.Components
{
    public partial class _Imports
    {
    }
}
