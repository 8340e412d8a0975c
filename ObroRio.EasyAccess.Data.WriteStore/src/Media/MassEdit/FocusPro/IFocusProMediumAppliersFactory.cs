using ObroRio.EasyAccess.Data.WriteStore.Media.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.FocusPro
{
    /// <summary>
    /// The medium applier factory of the FocusPro philosophy, registered under its own interface.
    /// </summary>
    public interface IFocusProMediumAppliersFactory : IModificationApplierFactory
    {
    }
}
