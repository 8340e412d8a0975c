using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Localization.Model.Medium;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ElectronicMedium = ObroRio.EasyAccess.Data.Model.Media.ElectronicMediumBase;
using ForeignMedium = ObroRio.EasyAccess.Data.Model.Media.ForeignMedium;
using Medium = ObroRio.EasyAccess.Data.Model.Media.Medium;
using MechanicalMedium = ObroRio.EasyAccess.Data.Model.Media.MechanicalMedium;
using MultiApplicationEnum = ObroRio.EasyAccess.Common.Localization.Model.Medium.MultiApplication;
using MediumTypeEnum = ObroRio.EasyAccess.Common.Localization.Model.Medium.MediumType;
using ServiceFunctionEnum = ObroRio.EasyAccess.Common.Localization.Model.Medium.ServiceFunction;
using MediaManagementStatusEnum = ObroRio.EasyAccess.Common.Localization.Model.Medium.MediaManagementStatus;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// A foreign medium's own values take precedence in almost every getter. The values from
    /// Designation and Article apply only to non-foreign media.
    /// </summary>
    public class MediumItemViewModel : ViewModelBase, IClickableId
    {
        private readonly IMediaManager mediaManager;

        private SafeRelayCommand idLinkClickedCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediumItemViewModel" /> class.
        /// </summary>
        /// <param name="medium">The medium.</param>
        /// <param name="mediaManager">The media manager.</param>
        public MediumItemViewModel(Medium medium, IMediaManager mediaManager)
        {
            Medium = medium;
            this.mediaManager = mediaManager;

            // Each cast yields null when the medium is not of that type. The getters rely on that
            // to pick the branch.
            ElectronicMedium = medium as ElectronicMedium;
            ForeignMedium = medium as ForeignMedium;
        }

        /// <summary>
        /// Gets the medium.
        /// </summary>
        public Medium Medium { get; }

        /// <summary>
        /// Returns ElectronicMedium if the Media object is an electronic medium, otherwise null.
        /// </summary>
        public ElectronicMedium ElectronicMedium { get; }

        /// <summary>
        /// Returns ForeignMedium if the Media object is a foreign medium, otherwise null.
        /// </summary>
        public ForeignMedium ForeignMedium { get; }

        /// <summary>
        /// Gets the Media uniquer Id.
        /// </summary>
        public int Id
        {
            get { return Medium.Id; }
        }

        /// <summary>
        /// The Designation Code (i.e. 40)
        /// </summary>
        public string DesignationCode
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    return foreignMedium.ForeignDesignationCode;
                }

                // A missing designation gives null rather than throwing.
                return Medium?.Designation?.Code;
            }
        }

        /// <summary>
        /// The designation name.
        /// </summary>
        public string DesignationName
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    return foreignMedium.ForeignDesignationName;
                }

                return Medium?.Designation?.Name;
            }
        }

        public string MediumKind
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    return foreignMedium.ForeignMediumKind;
                }

                // Any non-foreign medium that is not electronic is shown as mechanical.
                return ElectronicMedium != null
                           ? ObroRio.EasyAccess.Common.Localization.Presentation.Media.MediaStrings.MediumKindElectronic
                           : ObroRio.EasyAccess.Common.Localization.Presentation.Media.MediaStrings.MediumKindMechanic;
            }
        }

        /// <summary>
        /// Gets the multi application.
        /// </summary>
        public string MultiApplication
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    return foreignMedium.ForeignMultiApplication;
                }

                // For a non-electronic medium, null is passed to the lookup. An electronic medium
                // must have its Article loaded, because Article is dereferenced here without a
                // null check.
                var multiApplicationId = ElectronicMedium?.Article.MultiApplicationId;
                return mediaManager.GetMultiApplicationLocalization(multiApplicationId, MultiApplicationEnum.EnumNames.ResourceManager);
            }
        }

        /// <summary>
        /// Gets the color of the bow.
        /// </summary>
        public string Color
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    // For foreign media, Article must be loaded. The electronic branch below
                    // tolerates a missing Article.
                    return foreignMedium.Article.BowColor;
                }

                return ElectronicMedium?.Article?.BowColor;
            }
        }

        /// <summary>
        /// Gets the medium type.
        /// </summary>
        public string MediumType
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    return foreignMedium.ForeignMediumType;
                }

                // MediumType must be loaded for non-foreign media.
                return LocalizeKeyCode(Medium.MediumType.LocKeyCode, MediumTypeEnum.EnumNames.ResourceManager);
            }
        }

        /// <summary>
        /// Gets the service function.
        /// </summary>
        public string ServiceFunction
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    // The service function id is used as a key into the manager's id-to-name
                    // lookup before localization. The same applies to electronic media below.
                    var foreignServiceFunction = mediaManager.GetServiceFunctionIdsAndNames()[foreignMedium.Article.ServiceFunctionId];
                    return LocalizeKeyCode(foreignServiceFunction, ServiceFunctionEnum.EnumNames.ResourceManager);
                }

                if (ElectronicMedium?.Article != null)
                {
                    var serviceFunction = mediaManager.GetServiceFunctionIdsAndNames()[ElectronicMedium.Article.ServiceFunctionId];
                    return LocalizeKeyCode(serviceFunction, ServiceFunctionEnum.EnumNames.ResourceManager);
                }

                // Mechanical media have no service function here.
                return null;
            }
        }

        /// <summary>
        /// Gets the amount.
        /// </summary>
        public int Amount
        {
            get { return Medium.Amount; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get { return Medium.Description; }
        }

        /// <summary>
        /// Gets the media code.
        /// </summary>
        public int? MediaCode
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    // A foreign code that is not numeric gives null. MediaCodeString still returns
                    // the raw text.
                    if (int.TryParse(foreignMedium.ForeignMediumCode, out var value))
                    {
                        return value;
                    }

                    return null;
                }

                return ElectronicMedium?.MediumCode;
            }
        }

        /// <summary>
        /// Gets the media code as string.
        /// In case of a foreign media, this include characters.
        /// </summary>
        public string MediaCodeString
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    return foreignMedium.ForeignMediumCode;
                }

                // A null MediumCode interpolates as an empty string, so mechanical media give "".
                return $"{MediumCode}";
            }
        }

        /// <summary>
        /// Gets the medium code.
        /// </summary>
        public int? MediumCode
        {
            get
            {
                return ElectronicMedium?.MediumCode;
            }
        }

        /// <summary>
        /// Gets the medium code as string.
        /// In case of a foreign media, this include characters.
        /// </summary>
        public string MediumCodeString
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    return foreignMedium.ForeignMediumCode;
                }

                // Non-electronic, non-foreign media give "MC " with no number.
                return $"MC {MediumCode}";
            }
        }

        /// <summary>
        /// Gets the mechanical media identifier.
        /// </summary>
        public int? MechanicalMediaId
        {
            get
            {
                return (Medium as MechanicalMedium)?.MechanicalMediaId;
            }
        }

        /// <summary>
        /// Gets the mechanical media number as string.
        /// </summary>
        public string MechanicalMediaString
        {
            get
            {
                var foreignMedium = ForeignMedium;
                if (foreignMedium != null)
                {
                    return foreignMedium.ForeignMechanicalNumber;
                }

                // Non-mechanical media give an empty string.
                return $"{MechanicalMediaId}";
            }
        }

        /// <summary>
        /// Gets or sets the person identifier.
        /// </summary>
        public int? PersonId
        {
            get
            {
                return Medium.PersonId;
            }

            set
            {
                // This writes straight through to the wrapped entity. No change notification is
                // raised.
                Medium.PersonId = value;
            }
        }

        /// <summary>
        /// Gets the first name of the person.
        /// </summary>
        public string PersonFirstName
        {
            get
            {
                return Medium.Person?.FirstName;
            }
        }

        /// <summary>
        /// Gets the last name of the person.
        /// </summary>
        public string PersonLastName
        {
            get
            {
                return Medium.Person?.LastName;
            }
        }

        /// <summary>
        /// Gets the personal identifier.
        /// </summary>
        public string PersonPersonalId
        {
            get
            {
                return Medium.Person?.PersonalId;
            }
        }

        /// <summary>
        /// Gets the person function.
        /// </summary>
        public string PersonFunction
        {
            get
            {
                return Medium.Person?.Function;
            }
        }

        /// <summary>
        /// Gets the group.
        /// </summary>
        public string PersonGroup
        {
            get
            {
                // With no group or no media manager, the result is null instead of a lookup.
                if (Medium.Person?.GroupId == null || mediaManager == null)
                {
                    return null;
                }

                // When no entry matches the group id, the default entry's Value is returned.
                return mediaManager.GetPersonGroups().FirstOrDefault(k => k.Key == Medium.Person.GroupId.Value).Value;
            }
        }

        public string DepotPlace
        {
            get
            {
                return Medium.DepotPlace;
            }
        }

        public string DepotName
        {
            get
            {
                return Medium.Depot?.Name;
            }
        }

        /// <summary>
        /// Gets the management status.
        /// </summary>
        public string ManagementStatus
        {
            get
            {
                // The management status id is looked up by key, and the name is then localized.
                var mediaStatus = mediaManager.GetMediaManagementStatusIdAndName()[Medium.MediumManagementStatusId];
                return LocalizeKeyCode(mediaStatus, MediaManagementStatusEnum.EnumNames.ResourceManager);
            }
        }

        /// <summary>
        /// <see cref="IClickableId.IdLinkClicked" />
        /// </summary>
        public ICommand IdLinkClicked
        {
            get
            {
                // The command is created once, on first access. It is disabled for Id 0.
                return idLinkClickedCommand ?? (idLinkClickedCommand = new SafeRelayCommand(OnIdLinkClicked, () => Id != 0));
            }
        }

        /// <summary>
        /// Indicates whether authorization was verified with electronic medium.
        /// </summary>
        public bool IsElectronicallyAuthorized { get; set; }

        private void OnIdLinkClicked()
        {
            // The grid is opened with this medium focused, by its Id.
            MessengerInstance.Send(new OpenViewWithFocusMessage("MediaGrid", Id));
        }
    }
}
