/*
 * Adds denied media to the shared row contract, with setters that add media ids to the denial or
 * remove them from it.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Focus
{
    using Common;

    public interface IFocusComponentItemViewModel : IStandardAndFocusComponentItemViewModel
    {
        int[] DeniedMedia { get; }
        void SetMediaToDeny(int[] deniedMediaIds);
        void SetMediaToUndeny(int[] deniedMediaIds);
    }
}
