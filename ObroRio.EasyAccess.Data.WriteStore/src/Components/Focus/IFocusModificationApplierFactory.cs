using ObroRio.EasyAccess.Data.WriteStore.Components.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.Focus
{
    /// <summary>
    /// The component applier factory of the Focus philosophy, registered under its own interface.
    /// </summary>
    public interface IFocusModificationApplierFactory : IModificationApplierFactory
    {
    }
}
