/*
 * Contract for a lost-medium-wizard item view model that shows a cylinder code, door number and
 * room description, reports whether it is modified and returns its changes as an
 * EntityModificationsPackage.
 */
using System.ComponentModel;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common
{
    public interface IElectronicComponentItemViewModel : IValidatingViewModel, IDataErrorInfo, IEntityViewModel, IViewModelBase, IRevertable
    {
        bool IsModified { get; }

        int CylinderCode { get; }

        string DoorNumber { get; }

        string RoomDescription { get; }

        EntityModificationsPackage ReturnModificationsPackage();
    }
}
