/*
 * Mass-edit read model for a Focus component, adding allowed and denied media lists as integer
 * arrays to the inherited electronic component and entry point.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Focus
{
    public class FocusMechatronicComponent
        : MechatronicComponent,
            IAllowMediaMechatronicComponent,
            IDeniedMediaMechatronicComponent
    {
        public int[] AllowedMedia { get; set; }
        public int[] DeniedMedia { get; set; }
    }
}
