/*
 * Mass-edit read model for a FocusPro component, adding denied media and door groups as integer
 * arrays, but no allowed-media list.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.FocusPro
{
    public class FocusProMechatronicComponent
        : MechatronicComponent,
            IDeniedMediaMechatronicComponent
    {
        public int[] DeniedMedia { get; set; }
        public int[] DoorGroups { get; set; }
    }
}
