using ObroRio.EasyAccess.Data.WriteStore.Components.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro
{
    /// <summary>
    /// The component applier factory of the FocusPro philosophy, registered under its own interface.
    /// </summary>
    public interface IFocusProModificationApplierFactory : IModificationApplierFactory
    {
    }
}
