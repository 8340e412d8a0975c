/*
 * Contract for a view with tabs, exposing the selected tab index.
 */
namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    public interface IViewWithTabs
    {
        #region Properties

        int SelectedIndex { get; set; }

        #endregion Properties
    }
}
