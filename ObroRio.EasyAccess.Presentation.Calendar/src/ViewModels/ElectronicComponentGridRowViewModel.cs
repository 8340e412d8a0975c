/*
 * Presents one read-store component row in a calendar grid for data binding. Most properties read
 * straight from the wrapped item on every access, while the status, functional status and software
 * configuration ids are turned into text by the components manager on each read, so nothing is
 * cached except the command. The only action is a link command that sends a messenger request to
 * open another grid focused on this row's id.
 */
namespace ObroRio.EasyAccess.Presentation.Calendar.ViewModels
{
    using global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent;
    using global::ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using global::ObroRio.EasyAccess.Common.Services;
    using global::ObroRio.EasyAccess.Common.Services.Utils;
    using Data.ReadStore.Calendars;
    using Presentation.Common.Commands;
    using Presentation.Common.Messages;
    using Presentation.Common.ViewModels;

    using System.Windows.Input;
    /// <summary>
    /// Read-only grid row that wraps one calendar component item, passing most values straight
    /// through and turning status and configuration ids into localized text.
    /// </summary>
    public class ElectronicComponentGridRowViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only for localization lookups, which are repeated on every read of the three text
        /// properties.
        /// </summary>
        private readonly IComponentsManager componentsManager;
        /// <summary>
        /// The wrapped row is never replaced, so each getter returns whatever the item holds at the
        /// moment it is read.
        /// </summary>
        private readonly ElectronicComponentGridRowItem item;
        /// <summary>
        /// Stays null until IdLinkClicked is first read, then holds the one command instance.
        /// </summary>
        private SafeRelayCommand idLinkClickedCommand;

        /// <summary>
        /// Neither argument is checked here, so a null item only shows up when a property is first
        /// read.
        /// </summary>
        public ElectronicComponentGridRowViewModel(ElectronicComponentGridRowItem item, IComponentsManager componentsManager)
        {
            this.item = item;
            this.componentsManager = componentsManager;
        }

        public int Id
        {
            get
            {
                return this.item.Id;
            }
        }

        public int CylinderCode
        {
            get
            {
                return this.item.CylinderCode;
            }
        }

        public string EntryPointDoorNumber
        {
            get
            {
                return this.item.EntryPointDoorNumber;
            }
        }

        public string EntryPointRoomName
        {
            get
            {
                return this.item.EntryPointRoomName;
            }
        }

        /// <summary>
        /// The nullable count is passed through unchanged, so an unknown count reaches the binding
        /// as null rather than zero.
        /// </summary>
        public int? MechanicalComponentCount
        {
            get
            {
                return this.item.MechanicalComponentCount;
            }
        }

        public string MechanicalComponentArticleNumber
        {
            get
            {
                return this.item.MechanicalComponentArticleNumber;
            }
        }

        public string StatusId
        {
            get
            {
                // A missing status shows as an empty cell, while a status id with no localization
                // shows the "not available" text instead.
                if (!this.item.StatusId.HasValue)
                {
                    return string.Empty;
                }
                // For example, a null status gives an empty cell, and a status id the manager
                // cannot localize gives the not-available text.
                return this.componentsManager.GetComponentStatusLocalization(this.item.StatusId.Value) ?? CommonStrings.NotAvailable;
            }
        }

        public string EntryPointPropertyName
        {
            get
            {
                return this.item.EntryPointPropertyName;
            }
        }

        public string EntryPointBuildingName
        {
            get
            {
                return this.item.EntryPointBuildingName;
            }
        }

        public string EntryPointFloorName
        {
            get
            {
                return this.item.EntryPointFloorName;
            }
        }

        public string EntryPointTenantCompany
        {
            get
            {
                return this.item.EntryPointTenantCompany;
            }
        }

        public string FunctionalStatus
        {
            get
            {
                // Unlike StatusId, the id goes to the manager without a null check, together with
                // the resource manager holding the enum names, so how a missing or unknown id is
                // shown depends on the manager.
                return this.componentsManager.GetComponentFunctionalStatusLocalization(this.item.FunctionalStatusId, global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.ComponentFunctionalStatus.EnumNames.ResourceManager);
            }
        }

        public string SwConfig
        {
            get
            {
                // Works like FunctionalStatus, but uses the software configuration id and the
                // resource manager for its enum names.
                return this.componentsManager.GetSoftwareConfigurationLocalization(this.item.SwConfigId, global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.SoftwareConfiguration.EnumNames.ResourceManager);
            }
        }

        public ICommand IdLinkClicked
        {
            get
            {
                // The command is created on first access and reused afterwards, and it can only
                // execute when the row has a non-zero id.
                return this.idLinkClickedCommand ?? (this.idLinkClickedCommand = new SafeRelayCommand(this.OnIdLinkClicked, ()=>this.Id != 0));
            }
        }

        private void OnIdLinkClicked()
        {
            // Asks the electronic components grid to open and focus the component with this row's
            // id.
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("ElectronicComponentsGrid", this.Id));
        }
    }
}
