/*
 * Read-only row view model over an electronic medium details item, passing its fields straight
 * through for a grid. The management status is translated on every read by looking up a name key
 * from the media manager and localizing it. IsFromComponent and IsFromMedium are fixed at
 * construction. The Id link sends a message that opens the media grid focused on this medium.
 */
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Localization.Model.Medium;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels {
    public class MediumRowItemViewModel : ViewModelBase
    {
        private readonly IMediaManager mediaManager;
        private SafeRelayCommand idLinkClickedCommand;
        private readonly ElectronicMediumDetailsItem medium;

        public MediumRowItemViewModel(ElectronicMediumDetailsItem medium, bool isFromComponent, bool isFromMedium,
            IMediaManager mediaManager)
        {
            IsFromComponent = isFromComponent;
            IsFromMedium = isFromMedium;
            this.medium = medium;
            this.mediaManager = mediaManager;
        }
        public int Id => medium.Id;

        /// <summary>
        /// Built once on first access; it is enabled only for a non-zero Id.
        /// </summary>
        public ICommand IdLinkClicked =>
               idLinkClickedCommand ?? (idLinkClickedCommand = new SafeRelayCommand(
                   OnIdLinkClicked, () => Id != 0));

        public int? MediaCode => medium.MediumCode;
       
        public string DesignationCode => medium.DesignationCode;

        public string DesignationName => medium.DesignationName;

        public string PersonFirstName => medium.PersonFirstName;

        public string PersonLastName => medium.PersonLastName;

        public string PersonGroup => medium.PersonGroup;

        public string ManagementStatus
        {
            // The manager's status lookup runs on every read of this property; the key found for
            // ManagementStatusId is then localized with the MediaManagementStatus enum-name
            // resources.
            get
            {
                // return the translated string
                var nameKey = mediaManager.GetMediaManagementStatusIdAndName()[medium.ManagementStatusId];
                return LocalizeKeyCode(nameKey, ObroRio.EasyAccess.Common.Localization.Model.Medium.MediaManagementStatus.EnumNames.ResourceManager);
            }
        }
       
        public string DepotPlace => medium.DepotPlace;

        public string DepotName => medium.DepotName;

        public bool IsFromComponent { get; }      
        public bool IsFromMedium { get; }

        private void OnIdLinkClicked() => MessengerInstance.Send(new OpenViewWithFocusMessage("MediaGrid", Id));
    }
}
