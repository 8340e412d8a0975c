using ObroRio.EasyAccess.Data.WriteStore.Media.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Focus
{
    /// <summary>
    /// The medium applier factory of the Focus philosophy, registered under its own interface.
    /// </summary>
    public interface IFocusMediumAppliersFactory : IModificationApplierFactory
    {
    }
}
