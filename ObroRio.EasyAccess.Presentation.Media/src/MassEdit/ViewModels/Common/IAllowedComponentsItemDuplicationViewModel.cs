/*
 * Contract that builds allowed-component modifications from component ids and the template's
 * component ids.
 */
namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    public interface IAllowedComponentsItemDuplicationViewModel
    {
        #region Methods

        void CreateAllowedComponentModifications(int[] componentIds, int[] templateComponentIds);

        #endregion Methods
    }
}
