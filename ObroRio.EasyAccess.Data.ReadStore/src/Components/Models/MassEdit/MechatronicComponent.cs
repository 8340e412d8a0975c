/*
 * Base mass-edit read model pairing an electronic component with an entry point, from which the
 * Focus, FocusPro and Standard variants derive.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit
{
    using ObroRio.EasyAccess.Data.Model.Components;

    public class MechatronicComponent
    {
        public ElectronicComponent ElectronicComponent { get; set; }
        public EntryPoint EntryPoint { get; set; }
    }
}
