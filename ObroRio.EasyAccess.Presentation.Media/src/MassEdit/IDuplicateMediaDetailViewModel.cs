/*
 * Contract for a duplicate-media detail view model with save, cancel and an info bar. Its data is
 * loaded from one template medium id.
 */
namespace ObroRio.EasyAccess.Presentation.Media.MassEdit
{
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public interface IDuplicateMediaDetailViewModel :
        ISaveCommandViewModel,
        ICancelCommandViewModel,
        IInfoBarProvider
    {
        #region Methods

        void LoadData(int templateMediumId);

        #endregion Methods
    }
}
