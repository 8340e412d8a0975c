/*
 * Row contract for FocusPro settings; it extends no other interface. It exposes door groups,
 * denied media, battery-off status, signaling and validation mode, with add and remove setters for
 * door groups and for denied media.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.FocusPro
{
    public interface IFocusProComponentItemViewModel
    {
        int[] DoorGroups { get; }
        int[] DeniedMedia { get; }
        int BatteryOffStatusId { get; set; }
        bool SoundSignaling { get; set; }
        bool VisualSignaling { get; set; }
        int ValidationModeId { get; set; }
        void SetDoorGroupsToAdd(int[] doorGroupIds);
        void SetDoorGroupsToRemove(int[] doorGroupIds);
        void SetMediaToDeny(int[] mediaIds);
        void SetMediaToUndeny(int[] mediaIds);
    }
}
