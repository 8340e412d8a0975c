/*
 * Contract exposing one read-write flag for automatic updating of the active end date.
 */
namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    public interface IAutoUpdateEndDateActiveItemViewModel
    {
        #region Properties

        bool AutoUpdateEndDateActive { get; set; }

        #endregion Properties
    }
}
