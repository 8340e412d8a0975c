/*
 * Extends the electronic component view model with four bindable medium lists for the available
 * media feature, grouped as two lists of items and the current selection within each.
 */
using System.ComponentModel;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// Focus and standard cylinder type contain available media exclusive feature.
    /// </summary>
    public interface IFocusAndStandardElectronicComponentViewModel : IElectronicComponentViewModel
    {
        #region View Model Lists Properties
        /// <summary>
        /// Each list has a Selected list of the same item type beside it, as with the door group
        /// and denied medium lists of the base interface.
        /// </summary>
        System.ComponentModel.BindingList<MediumItemViewModel> AllAvailableElectronicMediumList { get; }
        System.ComponentModel.BindingList<MediumItemViewModel> SelectedAllAvailableElectronicMediumList { get; }
        System.ComponentModel.BindingList<MediumItemViewModel> AssignedAvailableElectronicMediumList { get; }
        System.ComponentModel.BindingList<MediumItemViewModel> SelectedAssignedAvailableElectronicMediumList { get; }
        #endregion View Model Lists Properties
    }
}
