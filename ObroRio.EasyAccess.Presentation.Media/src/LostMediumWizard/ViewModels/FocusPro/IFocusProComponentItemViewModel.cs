/*
 * Standalone contract, not derived from the shared item interface, exposing door groups, denied
 * media and a method taking ids to deny.
 */
namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.FocusPro
{
    public interface IFocusProComponentItemViewModel
    {
        #region Properties

        int[] DoorGroups { get; }

        int[] DeniedMedia { get; }

        #endregion Properties

        #region Methods

        void SetMediaToDeny(int[] mediaIds);

        #endregion Methods
    }
}
