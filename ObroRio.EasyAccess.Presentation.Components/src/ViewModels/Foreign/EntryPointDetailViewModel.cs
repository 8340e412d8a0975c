/*
 * Copies the user's mechanical and electronic component choices onto the entry point entity and
 * then runs the shared validation for the Foreign philosophy. The only method is the Validate
 * override. It first writes each selection to both the navigation property and the foreign key, or
 * clears both when the placeholder "null" view model is selected. It then refreshes the wrapped
 * entity view model, calls base.Validate, and either clears the info bar or shows the non-blank
 * child errors as one warning.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Foreign
{
    using System.Linq;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    using NullMechanicalComponentViewModel = ObroRio.EasyAccess.Presentation.Components.ViewModels.NullMechanicalComponentViewModel;

    /// <summary>
    /// Foreign detail screen that copies the selected mechanical and electronic components
    /// onto the entry point before the base validation runs.
    /// </summary>
    [PhilosophySpecific(Philosophy.Foreign)]
    public class EntryPointDetailViewModel : ViewModels.EntryPointDetailViewModel
        {
        public EntryPointDetailViewModel(
            ILogger logger,
            IEntryPointsManager manager,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServices,
            IInfoBarService infobarService)
            : base(logger, manager, currentUserManager, uiServices, infobarService)
        {
        }

        public override bool Validate()
        {
            // The placeholder view model stands for "no component", so the reference and its Id
            // are both cleared and stay consistent.
            if (this.SelectedMechanicalComponent is NullMechanicalComponentViewModel)
            {
                this.EntityViewModel.Entity.MechanicalComponent = null;
                this.EntityViewModel.Entity.MechanicalComponentId = null;
            }
            else
            {
                // The reference and its Id are set from the same Entity, so both point to the same
                // component.
                this.EntityViewModel.Entity.MechanicalComponent = this.SelectedMechanicalComponent.Entity;
                this.EntityViewModel.Entity.MechanicalComponentId = this.SelectedMechanicalComponent.Entity.Id;
            }

            if (this.SelectedElectronicComponent is NullElectronicComponentViewModel)
            {
                this.EntityViewModel.Entity.ElectronicComponent = null;
                this.EntityViewModel.Entity.ElectronicComponentId = null;
            }
            else
            {
                this.EntityViewModel.Entity.ElectronicComponent = this.SelectedElectronicComponent.Entity;
                this.EntityViewModel.Entity.ElectronicComponentId = this.SelectedElectronicComponent.Entity.Id;
            }

            // Passes the entry point again with the components just assigned, so the entity view
            // model holds the current selection before base.Validate runs.
            this.EntityViewModel.SetEntities(
                this.EntityViewModel.Entity,
                this.EntityViewModel.Entity.MechanicalComponent,
                this.EntityViewModel.Entity.ElectronicComponent);

            var valid = base.Validate();
            if (valid)
            {
                this.ClearInfoBar();
            }
            else
            {
                // Empty or whitespace messages are dropped, and the rest are joined in the order
                // entry point, electronic, mechanical. For example, errors "", "A", "B" give "A",
                // a line break, then "B".
                string warning = string.Join(
                    System.Environment.NewLine, 
                    new[]
                        {
                            this.EntityViewModel.EntryPointViewModel.Error, 
                            this.EntityViewModel.ElectronicComponentViewModel.Error, 
                            this.EntityViewModel.MechanicalComponentViewModel.Error
                        }.Where(
                            s => !string.IsNullOrWhiteSpace(s)));
                this.SetWarning(warning);
            }

            return valid;
        }
    }
}
