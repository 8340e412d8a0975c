/*
 * Contract exposing a read-write flag for whether battery status is collected.
 */
namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    public interface ICollectBatteryStatusItemViewModel
    {
        bool DoesCollectBatteryStatus { get; set; }
    }
}
