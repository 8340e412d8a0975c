/*
 * Row view model for one electronic component in the wizard's mass-edit grid, with the base item
 * type fixed to MechatronicComponent. It adds no members of its own.
 */
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit;
using ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Components.Validators;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.ViewModels
{
    /// <summary>
    /// The presentation model for a single electronic component in the mass edit screen
    /// </summary>
    public class ElectronicComponentGridRowViewModel : ElectronicComponentItemViewModel<MechatronicComponent>
    {
        /// <summary>
        /// Passes the mass-edit validator and the single-component validator straight to the base
        /// class.
        /// </summary>
        public ElectronicComponentGridRowViewModel(
            IElectronicComponentsMassEditValidator massEditValidator,
            IEntityValidator<ElectronicComponent, int> validator)
            : base(massEditValidator, validator)
        {
        }
    }
}
