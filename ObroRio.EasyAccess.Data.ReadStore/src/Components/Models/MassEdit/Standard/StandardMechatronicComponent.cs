/*
 * Mass-edit read model for a Standard component, adding only an allowed-media integer array to the
 * inherited base.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Standard
{
    public class StandardMechatronicComponent : MechatronicComponent, IAllowMediaMechatronicComponent
    {
        public int[] AllowedMedia { get; set; }
    }
}
