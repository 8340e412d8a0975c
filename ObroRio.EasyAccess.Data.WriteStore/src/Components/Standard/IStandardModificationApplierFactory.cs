using ObroRio.EasyAccess.Data.WriteStore.Components.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.Standard
{
    /// <summary>
    /// The component applier factory of the Standard philosophy, registered under its own interface.
    /// </summary>
    public interface IStandardModificationApplierFactory : IModificationApplierFactory
    {
    }
}
