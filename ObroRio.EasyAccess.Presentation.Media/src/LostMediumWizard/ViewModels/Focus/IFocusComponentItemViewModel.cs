/*
 * Adds denied media to the shared lost-medium item contract, with a method that takes the ids to
 * deny.
 */
namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Focus
{
    using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common;

    public interface IFocusComponentItemViewModel : IStandardAndFocusComponentItemViewModel
    {
        int[] DeniedMedia { get; }

        void SetMediaToDeny(int[] deniedMediaIds);
    }
}
