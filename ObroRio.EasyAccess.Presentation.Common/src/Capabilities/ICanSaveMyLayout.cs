namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// A view whose grids keep their layout; the controller saves it when the view is cleaned up.
    /// </summary>
    public interface ICanSaveMyLayout
    {
        void SaveLayout();

        void LoadLayout();
    }
}
