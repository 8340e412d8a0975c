/*
 * Turns one electronic component, and optionally the entry point it is linked to, into flat
 * display values for a grid row. Plain fields are passed straight through from the component.
 * Type, model and status ids become localized text through the components manager, and hierarchy
 * names come from the hierarchy logic by level. Derived values are recomputed on each read; only
 * the click command is built once and reused. Clicking the Id sends a message asking the
 * components grid to open with that component focused.
 */
namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    using System;
    using System.Windows.Input;
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Utils;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ComponentLocalization = ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent;

    /// <summary>
    /// Row view model for one electronic component, with an optional entry point that carries the
    /// door, room and hierarchy details.
    /// </summary>
    public class EntryPointItem : ViewModelBase, IClickableId
    {
        /// <summary>
        /// Both services are used only when a derived property is read, not in the constructor, so
        /// they must stay usable for the lifetime of the row.
        /// </summary>
        private readonly IComponentsManager componentsManager;
        private readonly IHierarchyLogic hierarchyLogic;
        /// <summary>
        /// Stays null until IdLinkClicked is first read, then holds the one command instance
        /// returned on every later read.
        /// </summary>
        private SafeRelayCommand idLinkClickedCommand;

        /// <summary>
        /// The manager, hierarchy logic and component are required, while the entry point may be
        /// omitted. Passing null for it is valid and makes every door, room and hierarchy column
        /// read as an empty string.
        /// </summary>
        public EntryPointItem(IComponentsManager componentsManager, IHierarchyLogic hierarchyLogic, ElectronicComponent component, EntryPoint entryPoint = null)
        {
            // All three checks run before any field is assigned, so a null argument throws before
            // any part of the row is set up.
            if (componentsManager == null)
            {
                throw new ArgumentNullException(nameof(componentsManager));
            }
            if (hierarchyLogic == null)
            {
                throw new ArgumentNullException(nameof(hierarchyLogic));
            }
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }
            this.ElectronicComponent = component;
            this.hierarchyLogic = hierarchyLogic;
            this.EntryPoint = entryPoint;
            this.componentsManager = componentsManager;
            // Without an entry point there is no mechanical component, so the position columns
            // fall back to empty strings.
            this.MechanicalComponent = entryPoint?.MechanicalComponent;
        }

        /// <summary>
        /// Null when the row was built without an entry point; every property that reads it checks
        /// for null first.
        /// </summary>
        public EntryPoint EntryPoint { get; }
        public ElectronicComponent ElectronicComponent { get; }

        public MechanicalComponent MechanicalComponent { get; }

        public int Id => this.ElectronicComponent.Id;
        public int CylinderCode => this.ElectronicComponent.CylinderCode;
        public string CylinderType => this.componentsManager.GetCylinderTypeLocalization(this.ElectronicComponent.TypeId, ComponentLocalization.CylinderType.EnumNames.ResourceManager);
        /// <summary>
        /// The null-conditional covers a missing mechanical component, and the comparison covers a
        /// missing concept position; either case gives an empty string rather than an exception.
        /// </summary>
        public string CylinderPosition => this.MechanicalComponent?.ConceptPosition == null ? string.Empty : this.MechanicalComponent.ConceptPosition.Position;
        public string DoorNumber => this.EntryPoint == null ? string.Empty : this.EntryPoint.DoorNumber;
        public string RoomName => this.EntryPoint == null ? string.Empty : this.EntryPoint.RoomName;
        /// <summary>
        /// Hierarchy levels 0 to 3 are read as property, building, floor and tenant company, in
        /// that order.
        /// </summary>
        public string PropertyName => this.EntryPoint == null ? string.Empty : this.hierarchyLogic.GetHierarchyNameAtLevel(this.EntryPoint, 0);

        public string Building => this.EntryPoint == null ? string.Empty : this.hierarchyLogic.GetHierarchyNameAtLevel(this.EntryPoint, 1);

        public string Floor => this.EntryPoint == null ? string.Empty : this.hierarchyLogic.GetHierarchyNameAtLevel(this.EntryPoint, 2);

        public string TenantCompany => this.EntryPoint == null ? string.Empty : this.hierarchyLogic.GetHierarchyNameAtLevel(this.EntryPoint, 3);
        /// <summary>
        /// The fully qualified namespace here names the same namespace as the ComponentLocalization
        /// alias used by the other lookups; only the enum's resource manager differs.
        /// </summary>
        public string FunctionalStatus => this.componentsManager.GetComponentFunctionalStatusLocalization(this.ElectronicComponent.FunctionalStatusId, ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.ComponentFunctionalStatus.EnumNames.ResourceManager);
        /// <summary>
        /// An empty string means no status is set. NotAvailable means a status id exists but has no
        /// localization.
        /// </summary>
        public string Status => this.ElectronicComponent.StatusId.HasValue ? (componentsManager.GetComponentStatusLocalization(this.ElectronicComponent.StatusId.Value) ?? CommonStrings.NotAvailable) : string.Empty;
        public string SwConfig => this.componentsManager.GetSoftwareConfigurationLocalization(this.ElectronicComponent.SwConfigId, ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.SoftwareConfiguration.EnumNames.ResourceManager);
        public bool SummerTime => this.ElectronicComponent.SummerTime;
        /// <summary>
        /// The active flag and the date come from the same StartDate value but are exposed as
        /// separate nullable columns, so a flag can show without a date and the other way round.
        /// </summary>
        public bool? StartDateActive => this.ElectronicComponent.StartDate.IsActive;
        public DateTime? StartDate => this.ElectronicComponent.StartDate.Date;
        public bool? EndDateActive => this.ElectronicComponent.EndDate.IsActive;
        public DateTime? EndDate => this.ElectronicComponent.EndDate.Date;
        public string CylinderModel => this.componentsManager.GetCylinderModelLocalization(this.ElectronicComponent.ModelId, ComponentLocalization.CylinderModel.EnumNames.ResourceManager);
        public string CylinderMountingType => this.componentsManager.GetCylinderMountingTypeLocalization(this.ElectronicComponent.MountingTypeId, ComponentLocalization.CylinderMountingType.EnumNames.ResourceManager);
        public string FreepassMode => this.componentsManager.GetFreepassModeLocalization(this.ElectronicComponent.FreepassModeId, ComponentLocalization.FreepassMode.EnumNames.ResourceManager);
        /// <summary>
        /// With no entry point this gives " []", because both parts are empty.
        /// </summary>
        public string EntryPointLabel => $"{RoomName} [{DoorNumber}]";

        /// <summary>
        /// Enabled only for a saved component with a nonzero Id, which is the target focused in the
        /// components grid.
        /// </summary>
        public ICommand IdLinkClicked => idLinkClickedCommand ?? (idLinkClickedCommand = new SafeRelayCommand(OnIdLinkClicked, () => this.ElectronicComponent.Id != default(int)));

        /// <summary>
        /// The view key and the component Id go out as one message, so any recipient registered for
        /// OpenViewWithFocusMessage can open the grid and select that row.
        /// </summary>
        private void OnIdLinkClicked()
        {
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("ElectronicComponentsGrid", this.ElectronicComponent.Id));
        }

    }
}
