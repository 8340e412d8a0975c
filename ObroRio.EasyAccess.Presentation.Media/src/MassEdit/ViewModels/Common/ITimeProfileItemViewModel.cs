/*
 * Contract exposing a nullable time profile id, so an item may hold no profile.
 */
namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    public interface ITimeProfileItemViewModel
    {
        #region Properties

        int? TimeProfileId { get; set; }

        #endregion Properties
    }
}
