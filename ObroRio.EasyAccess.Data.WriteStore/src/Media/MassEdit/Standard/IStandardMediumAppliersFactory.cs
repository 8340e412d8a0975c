using ObroRio.EasyAccess.Data.WriteStore.Media.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Standard
{
    /// <summary>
    /// The medium applier factory of the Standard philosophy, registered under its own interface.
    /// </summary>
    public interface IStandardMediumAppliersFactory : IModificationApplierFactory
    {
    }
}
