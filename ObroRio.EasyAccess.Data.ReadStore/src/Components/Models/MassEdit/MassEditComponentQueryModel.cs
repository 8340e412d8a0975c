/*
 * Two interfaces for component models that carry allowed or denied media as integer arrays.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit
{
    public interface IAllowMediaMechatronicComponent
    {
        int[] AllowedMedia { get; set; }
    }

    public interface IDeniedMediaMechatronicComponent
    {
        int[] DeniedMedia { get; set; }
    }
}
