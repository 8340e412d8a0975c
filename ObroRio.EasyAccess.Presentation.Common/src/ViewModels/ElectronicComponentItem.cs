using GalaSoft.MvvmLight.CommandWpf;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// A wrapper view model for <see cref="ElectronicComponent" /> entity.
    /// </summary>
    public class ElectronicComponentItem : EntityValidatingViewModel<ElectronicComponent>, IClickableId
    {
        #region private fields

        /// <summary>
        /// Taken from the constructor or looked up by component id; may be null, so all entry point
        /// values below can be null.
        /// </summary>
        private readonly EntryPoint entryPoint;
        private readonly IComponentsManager componentsManager;
        private SafeRelayCommand idLinkClickedCommand;

        #endregion

        public ElectronicComponentItem(ElectronicComponent electronicComponent, 
            IComponentsManager componentsManager,
            EntryPoint entryPoint = null, bool isFromComponent = false, 
            bool isFromMedium = false) : base(componentsManager.ElectronicComponentManipulator)
        {
            this.IsFromComponent = isFromComponent;
            this.IsFromMedium = isFromMedium;
            this.componentsManager = componentsManager;
            // The entity is set before the entry point lookup, which reads the component's id.
            this.SetEntity(electronicComponent);

            // Throws if electronicComponent is null and no entry point was given.
            this.entryPoint = entryPoint ??
                              componentsManager.GetEntryPointByElectronicComponentId(electronicComponent.Id);
        }

        public bool IsFromComponent { get; }

        public bool IsFromMedium { get; }
        
        /// <summary>
        /// Gets the underlying <see cref="ElectronicComponent" /> entity.
        /// </summary>
        public ElectronicComponent ElectronicComponent => this.Entity;

        public int CylinderCode => this.Entity.CylinderCode;

        /// <summary>
        /// Gets the cylinder type localization.
        /// </summary>
        public string CylinderType
            => this.componentsManager.GetCylinderTypeLocalization(this.Entity.TypeId, ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.CylinderType.EnumNames.ResourceManager);

        /// <summary>
        /// Gets the cylinder model localization.
        /// </summary>
        public string CylinderModel
            => this.componentsManager.GetCylinderModelLocalization(this.ElectronicComponent.ModelId, ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.CylinderModel.EnumNames.ResourceManager);

        /// <summary>
        /// Gets the cylinder functional status localization.
        /// </summary>
        public string FunctionalStatus
            =>
                this.componentsManager.GetComponentFunctionalStatusLocalization(this.Entity.FunctionalStatusId,
                    ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.ComponentFunctionalStatus.EnumNames.ResourceManager);

        /// <summary>
        /// Gets the cylinder status localization.
        /// </summary>
        public string Status
        {
            get
            {
                if (!this.Entity.StatusId.HasValue)
                {
                    // A missing status shows blank, while an unknown status shows the not
                    // available text.
                    return string.Empty;
                }

                return this.componentsManager.GetComponentStatusLocalization(this.Entity.StatusId.Value)
                       ?? CommonStrings.NotAvailable;
            }
        }

        /// <summary>
        /// Gets the cylinder sw config localization.
        /// </summary>
        public string SwConfig
            =>
                this.componentsManager.GetSoftwareConfigurationLocalization(this.Entity.SwConfigId,
                    ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.SoftwareConfiguration.EnumNames.ResourceManager);

        /// <summary>
        /// Gets the cylinder entry point door number.
        /// </summary>
        public string EntryPointDoorNumber => this.entryPoint?.DoorNumber;

        /// <summary>
        /// Gets the cylinder entry point room name.
        /// </summary>
        public string EntryPointRoomName => this.entryPoint?.RoomName;

        /// <summary>
        /// Gets the cylinder entry point property name.
        /// </summary>
        public string EntryPointPropertyName => this.entryPoint?.GetHierarchyNameAtLevel(0);

        /// <summary>
        /// Gets the cylinder entry point building name.
        /// </summary>
        public string EntryPointBuildingName => this.entryPoint?.GetHierarchyNameAtLevel(1);

        /// <summary>
        /// Gets the cylinder entry point floor name.
        /// </summary>
        public string EntryPointFloorName => this.entryPoint?.GetHierarchyNameAtLevel(2);

        /// <summary>
        /// Gets the cylinder entry point tenant company name.
        /// </summary>
        public string EntryPointTenantCompany => this.entryPoint?.GetHierarchyNameAtLevel(3);

        /// <summary>
        /// Gets the mechanical components's position.
        /// </summary>
        public string MechanicalComponentPosition
        {
            get
            {
                var mechanicalComponent = this.GetEntityMechanicalComponent();
                if (mechanicalComponent == null)
                {
                    return null;
                }

                // Null means there is no mechanical component, while an empty string means one
                // exists without a position.
                return mechanicalComponent.ConceptPosition == null ? string.Empty : mechanicalComponent.ConceptPosition.Position;
            }
        }

        /// <summary>
        /// Gets the mechanical component's count.
        /// </summary>
        public string MechanicalComponentCount
        {
            get
            {
                var mechanicalComponent = this.GetEntityMechanicalComponent();
                if (mechanicalComponent == null)
                {
                    return null;
                }

                // Invariant culture keeps the count free of culture-specific formatting.
                return mechanicalComponent.Count.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the mechanical components's article number.
        /// </summary>
        public string MechanicalComponentArticleNumber => this.GetEntityMechanicalComponent()?.ArticleNumber;

        /// <summary>
        /// Created lazily once; the link is disabled for unsaved components with id 0.
        /// </summary>
        public ICommand IdLinkClicked => idLinkClickedCommand ??
                                                 (idLinkClickedCommand = new SafeRelayCommand(OnIdLinkClicked, () => Id != 0));

        private void OnIdLinkClicked()
        {
            // The view name must match the name the receiving grid is registered under.
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("ElectronicComponentsGrid", Id));
        }

        /// <summary>
        /// Gets the internal <see cref="MechanicalComponent" /> from the entitites.
        /// </summary>
        private MechanicalComponent GetEntityMechanicalComponent()
        {
            return this.entryPoint?.MechanicalComponent;
        }
    }
}
