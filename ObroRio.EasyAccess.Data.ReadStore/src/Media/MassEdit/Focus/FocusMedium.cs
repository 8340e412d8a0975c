/*
 * Focus-medium read model: the base medium plus battery-status, end-date auto-update, time profile
 * and key type values.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus
{
    public class FocusMedium : ElectronicMedium, ITimeProfileMedium, IKeyTypeMedium
    {
        public bool DoesCollectBatteryStatus { get; set; }

        public bool AutoUpdateEndDateActive { get; set; }

        public int? TimeProfileId { get; set; }

        public int? KeyTypeId { get; set; }
    }
}
