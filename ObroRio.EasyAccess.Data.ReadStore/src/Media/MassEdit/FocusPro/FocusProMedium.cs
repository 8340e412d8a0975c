/*
 * Mass-edit model of a FocusPro medium, adding battery-status, end-date auto-update and distance
 * settings.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro
{
    public class FocusProMedium : ElectronicMedium
    {
        public bool DoesCollectBatteryStatus { get; set; }
        public bool AutoUpdateEndDateActive { get; set; }
        public int? AutoUpdateDistance { get; set; }
    }
}
