/*
 * Contract for an item exposing its allowed component ids, with methods receiving ids to allow or
 * to disallow.
 */
namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    public interface IAllowedComponentsItemViewModel
    {
        #region Properties

        int[] AllowedComponents { get; }

        #endregion Properties

        #region Methods

        void SetComponentsToAllow(int[] componentIds);

        void SetComponentsToDisallow(int[] componentIds);

        #endregion Methods
    }
}
