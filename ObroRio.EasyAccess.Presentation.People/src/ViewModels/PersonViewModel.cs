/*
 * Wraps a Person entity for editing in a grid row. Each property setter writes straight into the
 * entity, including its nested Phone and Address objects, then validates the matching model
 * property and raises a change notification. Group and status are edited as display names and
 * turned into ids through lookups from the people manager. Expanding a row loads the person's
 * media, unfinished job counts and photo in an async call through a child Autofac scope, then
 * publishes the media and updates IsExpanded and IsBusy. Ending an edit copies the locking plan
 * item view models back into the entity and hands it to the people manager, while cancelling
 * reverts only the photo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Autofac;
using DevExpress.Xpf.Grid;
using GalleTec.Utility.Core.Linq;
using ObroRio.EasyAccess.Common.Core.Attributes;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.People;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    public class PersonViewModel : CreateEntityViewModel<Person>, IEntityViewModelWithDetails<Person>, IClickableId, IResetEntity
    {
        private readonly IJobManager jobManager;
        private readonly IPeopleManager peopleManager;
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly ILifetimeScope scope;
        private SafeRelayCommand idLinkClickedCommand;
        private ObservableCollection<MediumItemWithLazyLoad> media;
        private List<LockingplanItemViewModel> lockingPlans;
        /// <summary>
        /// Maps each view-model property name to the model property path it edits, such as Zip to
        /// the Address prefix plus the zip name. It is filled in the constructor and searched in
        /// reverse by GetViewModelPropertyForModelProperty.
        /// </summary>
        private readonly IDictionary<string, string> viewModelToModelPropertyNamesMap = new Dictionary<string, string>();

        public PersonViewModel(IPeopleManager peopleManager, IUnitOfWorkService unitOfWork,IUiServicesFacade uiServices,
            IMediaManager mediaManager, ICurrentUserManager currentUserManager, IJobManager jobManager, ILifetimeScope scope,
            ViewModelParameters viewModelParameters = null) 
            : base(peopleManager.PersonManipulator, unitOfWork, uiServices, viewModelParameters)
        {
            this.jobManager = jobManager;
            if (peopleManager == null) throw new ArgumentNullException("peopleManager");
            if (mediaManager == null) throw new ArgumentNullException("mediaManager");
            this.peopleManager = peopleManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
            this.scope = scope;
            // The map is built before any setter can run, so validation errors reported on model
            // paths can be routed back to view-model names from the start.
            InitializePropertyMapperForValidation();
            media = new ObservableCollection<MediumItemWithLazyLoad>();
        }

        /// <summary>
        /// Set to true once a detail load finishes, whether it succeeds or fails, and set to false
        /// on collapse. RefreshExpandedDetails reloads only while it is true. No change
        /// notification is raised for it.
        /// </summary>
        public bool IsExpanded { get; private set; }

        #region Attributes

        /// <summary>
        /// Joins first and last name with one space. Neither name setter raises a change for this
        /// property.
        /// </summary>
        public string CompleteName { get { return string.Format("{0} {1}", Entity.FirstName, Entity.LastName); } }

        /// <summary>
        /// FirstName and LastName do not skip equal values, unlike most setters below, so assigning
        /// the same text still validates and notifies.
        /// </summary>
        public string FirstName
        {
            get { return Entity.FirstName; }
            set
            {
                Entity.FirstName = value;
                Validate(() => FirstName, p => p.FirstName);
                RaisePropertyChanged(() => FirstName);
            }
        }

        public string LastName
        {
            get { return Entity.LastName; }
            set
            {
                Entity.LastName = value;
                Validate(() => LastName, p => p.LastName);
                RaisePropertyChanged(() => LastName);
            }
        }

        public string Function
        {
            get { return Entity.Function; }
            set
            {
                // An equal value returns early, so a binding that writes back unchanged text
                // causes no validation and no notification.
                if (Entity.Function == value) return;

                Entity.Function = value;
                Validate(() => Function, p => p.Function);
                RaisePropertyChanged(() => Function);
            }
        }

        public string PersonalId
        {
            get { return Entity.PersonalId; }
            set
            {
                if (Entity.PersonalId == value) return;

                Entity.PersonalId = value;
                Validate(() => PersonalId, p => p.PersonalId);
                RaisePropertyChanged(() => PersonalId);
            }
        }

        public string PersonGroup
        {
            get
            {
                // Reads the id-to-name dictionary each time. No group id gives an empty string,
                // and an id with no dictionary entry gives the localized not-available text.
                return Entity.GroupId.HasValue
                    ? peopleManager.GetGroupsIdsAndNames(false).TryGetValue(Entity.GroupId.Value, out var groupName)
                        ? groupName
                        : CommonStrings.NotAvailable
                    : string.Empty;
            }

            set
            {
                // A null or empty name clears the group.
                if (string.IsNullOrEmpty(value))
                {
                    Entity.GroupId = null;
                    RaisePropertyChanged(() => PersonGroup);
                    return;
                }

                // Names are compared after lower-casing, so typing "sales" selects a group named
                // "Sales". If two names differ only in case, the first one enumerated wins.
                var group = peopleManager.GetGroupsIdsAndNames(false).Where(g => g.Value.ToLower() == value.ToLower()).FirstOrDefault();
                // When nothing matches, FirstOrDefault on key/value pairs yields a pair with key 0
                // and a null value, and this comparison detects that. The entity then keeps its
                // previous group and no change is raised.
                if (group.Equals(new KeyValuePair<int, string>()))
                {
                    ShowMessage("Person group: Error number 0000131. Value does not exist!");
                    return;
                }
                Entity.GroupId = group.Key;
                RaisePropertyChanged(() => PersonGroup);
            }
        }

        public string PersonStatus
        {
            get
            {
                // Uses the same lookup scheme as PersonGroup, against the status dictionary.
                return Entity.StatusId.HasValue
                    ? peopleManager.GetStatusIdsAndNames(false).TryGetValue(Entity.StatusId.Value, out var statusName)
                        ? statusName
                        : CommonStrings.NotAvailable
                    : string.Empty;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Entity.StatusId = null;
                    RaisePropertyChanged(() => PersonStatus);
                    return;
                }

                var status = peopleManager.GetStatusIdsAndNames(false).Where(g => g.Value.ToLower() == value.ToLower()).FirstOrDefault();

                // When no name matches, the previous status stays and the message names the
                // rejected value.
                if (status.Equals(new KeyValuePair<int, string>()))
                {
                    ShowMessage($"Person status: Value {value} does not exist!");
                    return;
                }

                Entity.StatusId = status.Key;
                RaisePropertyChanged(() => PersonStatus);
            }
        }

        public string Email
        {
            get { return Entity.Email; }
            set
            {
                if (Entity.Email == value) return;

                Entity.Email = value;
                Validate(() => Email, p => p.Email);
                RaisePropertyChanged(() => Email);
            }
        }


        public string Free1
        {
            get { return Entity.Free1; }
            set
            {
                if (Entity.Free1 == value) return;
                Entity.Free1 = value;
                Validate(() => Free1, p => p.Free1);
                RaisePropertyChanged(() => Free1);
            }
        }

        public string Free2
        {
            get { return Entity.Free2; }
            set
            {
                if (Entity.Free2 == value) return;
                Entity.Free2 = value;
                Validate(() => Free2, p => p.Free2);
                RaisePropertyChanged(() => Free2);
            }
        }

        public string PhoneHome
        {
            // The phone and address properties read and write nested objects, so Entity.Phone and
            // Entity.Address must not be null.
            get { return Entity.Phone.Home; }
            set
            {
                if (Entity.Phone.Home == value) return;
                Entity.Phone.Home = value;
                // The lambda passes the nested model path, which matches the Phone-prefixed entry
                // in the validation map.
                Validate(() => PhoneHome, p => p.Phone.Home);
                RaisePropertyChanged(() => PhoneHome);
            }
        }

        public string PhoneWork
        {
            get { return Entity.Phone.Work; }
            set
            {
                if (Entity.Phone.Work == value) return;

                Entity.Phone.Work = value;
                Validate(() => PhoneWork, p => p.Phone.Work);
                RaisePropertyChanged(() => PhoneWork);
            }
        }

        public string PhoneMobile
        {
            get { return Entity.Phone.Mobile; }
            set
            {
                if (Entity.Phone.Mobile == value) return;
                Entity.Phone.Mobile = value;
                Validate(() => PhoneMobile, p => p.Phone.Mobile);
                RaisePropertyChanged(() => PhoneMobile);
            }
        }

        public string PhoneFax
        {
            get { return Entity.Phone.Fax; }
            set
            {
                if (Entity.Phone.Fax == value) return;

                Entity.Phone.Fax = value;
                Validate(() => PhoneFax, p => p.Phone.Fax);
                RaisePropertyChanged(() => PhoneFax);
            }
        }

        public string Street1
        {
            get { return Entity.Address.Street; }
            set
            {
                if (Entity.Address.Street == value) return;

                Entity.Address.Street = value;
                Validate(() => Street1, p => p.Address.Street);
                RaisePropertyChanged(() => Street1);
            }
        }

        public string Street2
        {
            get { return Entity.Address.Street2; }
            set
            {
                if (Entity.Address.Street2 == value) return;
                Entity.Address.Street2 = value;
                Validate(() => Street2, p => p.Address.Street2);
                RaisePropertyChanged(() => Street2);
            }
        }

        public string Zip
        {
            get { return Entity.Address.Zip; }
            set
            {
                if (Entity.Address.Zip == value) return;

                Entity.Address.Zip = value;
                Validate(() => Zip, p => p.Address.Zip);
                RaisePropertyChanged(() => Zip);
            }
        }

        public string City
        {
            get { return Entity.Address.City; }
            set
            {
                if (Entity.Address.City == value) return;

                Entity.Address.City = value;
                Validate(() => City, p => p.Address.City);
                RaisePropertyChanged(() => City);
            }
        }

        public string Country
        {
            get { return Entity.Address.Country; }
            set
            {
                if (Entity.Address.Country == value) return;

                Entity.Address.Country = value;
                Validate(() => Country, p => p.Address.Country);
                RaisePropertyChanged(() => Country);
            }
        }

        public byte[] FullPicture
        {
            get
            {
                return Entity.Photo != null
                    ? Entity.Photo.Full
                    : null;
            }
            set
            {
                // A missing Photo object is created on first assignment so ImageHelper has a
                // target. The getter returns null while no photo exists.
                if (Entity.Photo == null)
                {
                    Entity.Photo = new Photo();
                }

                ImageHelper.SetFullImage(value, Entity.Photo);
                RaisePropertyChanged(() => FullPicture);
            }
        }

        /// <summary>
        /// The attribute keeps validation from raising notifications for this collection. The
        /// collection is replaced as a whole after a detail load and set to null on collapse.
        /// </summary>
        [NoRaisePropertyChangeOnValidate]
        public ObservableCollection<MediumItemWithLazyLoad> Media
        {
            get { return media; }
            set
            {
                media = value;
                RaisePropertyChanged(() => Media);
            }
        }

        public List<object> LockingPlans
        {
            // InitializeData must run before the first read, because lockingPlans is null until
            // then. Each read builds a new list of the items typed as object.
            get
            {
                return lockingPlans
                    .Cast<object>()
                    .ToList();
            }
            set
            {
                // A null assignment becomes an empty list. Any element that is not a
                // LockingplanItemViewModel makes the cast throw.
                Set(ref lockingPlans, value.NullToEmpty().Cast<LockingplanItemViewModel>().ToList(), false, nameof(LockingPlans));
            }
        }

        #endregion //Attributes

        #region Commands

        public ICommand IdLinkClicked {
            // The command is created on first access and can execute only while Id is not 0.
            get { return idLinkClickedCommand ?? (idLinkClickedCommand = new SafeRelayCommand(OnIdLinkClicked, () => Id != 0)); }
        }
        #endregion //Commands

        #region public functions
        /// <summary>
        /// Reloads the person with details by id and swaps it in through the base SetEntity.
        /// lockingPlans is not rebuilt here, so InitializeData must run again if the new entity's
        /// locking plans are to be shown.
        /// </summary>
        public void ResetEntity(int id)
        {
            var person = peopleManager.GetPersonWithDetails(id);

            SetEntity(person);
        }
        #endregion //public functions functions


        #region Initialize

        internal void InitializeData()
        {
            // Wraps each of the entity's locking plans in an item view model, and a null
            // collection yields an empty list. OnEndEdit later writes these wrappers back to the
            // entity.
            lockingPlans = Entity.LockingPlans.NullToEmpty().Select(lp => new LockingplanItemViewModel(lp)).ToList();
        }


        private void InitializePropertyMapperForValidation()
        {
            // Clearing first lets the method run again without Add throwing on duplicate keys.
            viewModelToModelPropertyNamesMap.Clear();
            // The Address and Phone names plus a dot form prefixes, so each nested field maps to a
            // dotted path made of the prefix and the nested property's name.
            var adressPropertyName = GetPropertyName(() => Entity.Address) + ".";
            var phoneInfoPropertyName = GetPropertyName(() => Entity.Phone) + ".";

            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => FirstName), GetPropertyName(() => Entity.FirstName));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => LastName), GetPropertyName(() => Entity.LastName));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => PersonalId), GetPropertyName(() => Entity.PersonalId));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Function), GetPropertyName(() => Entity.Function));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Email), GetPropertyName(() => Entity.Email));

            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Free1), GetPropertyName(() => Entity.Free1));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Free2), GetPropertyName(() => Entity.Free2));

            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => PhoneHome), phoneInfoPropertyName + GetPropertyName(() => Entity.Phone.Home));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => PhoneMobile), phoneInfoPropertyName + GetPropertyName(() => Entity.Phone.Mobile));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => PhoneWork), phoneInfoPropertyName + GetPropertyName(() => Entity.Phone.Work));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => PhoneFax), phoneInfoPropertyName + GetPropertyName(() => Entity.Phone.Fax));

            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Street1), adressPropertyName + GetPropertyName(() => Entity.Address.Street));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Street2), adressPropertyName + GetPropertyName(() => Entity.Address.Street2));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Zip), adressPropertyName + GetPropertyName(() => Entity.Address.Zip));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => City), adressPropertyName + GetPropertyName(() => Entity.Address.City));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Country), adressPropertyName + GetPropertyName(() => Entity.Address.Country));
        }

        #endregion //Initialize

        #region Overrides

        protected override string GetViewModelPropertyForModelProperty(string modelProperty)
        {
            // Scans for the entry whose model path equals modelProperty and returns its view-model
            // name. It returns null when no entry matches, as for PersonGroup, PersonStatus or
            // FullPicture, which have no entry.
            return viewModelToModelPropertyNamesMap.Where(kvp => kvp.Value == modelProperty).Select(kvp => kvp.Key).FirstOrDefault();
        }

        protected override void OnCancelEdit()
        {
            // Only the photo is reverted through the manipulator here. A person without a photo
            // reverts nothing in this override.
            if (Entity.Photo != null)
            {
                Manipulator.RevertChanges(Entity.Photo);
            }
        }

        protected override void OnEndEdit()
        {
            // The base handling runs first. Then the wrapped locking plans are copied back so
            // peopleManager.EndEdit receives them, and a null lockingPlans sets the entity's
            // locking plans to null.
            base.OnEndEdit();
            Entity.LockingPlans = lockingPlans?.ConvertAll(vm => vm.Lockingplan);

            peopleManager.EndEdit(Entity);
        }

        #endregion //Overrides

        private void ShowMessage(string messageCode)
        {
            UiServices.MessageBoxService.ShowMessage(messageCode);
        }

        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            // While a load is running, the expand request is refused through ExpandHelper.
            // Otherwise the row may expand at once and the details load in the background. args
            // may be null when this is called from code.
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }

            LoadDetailsAsync(doneCallback);
        }

        public void RefreshExpandedDetails(Action doneCallback = null)
        {
            // Reloads only a row that has already been expanded. Otherwise the callback is handed
            // to ExpandHelper as a refusal.
            if (!IsExpanded)
            {
                ExpandHelper.RefuseExpandAction(null, doneCallback);
                return;
            }

            LoadDetailsAsync(doneCallback);
        }

        private void LoadDetailsAsync(Action doneCallback = null)
        {
            // IsBusy is set before the async work starts, so expand and collapse requests are
            // refused in the meantime. The success continuation and OnLoadDetailFailed both clear
            // it. doneCallback is passed to the dispatcher service along with them.
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(LoadDetails, loadedData =>
            {
                OnDetailsLoaded(loadedData);
                IsExpanded = true;
                IsBusy = false;
            }, OnLoadDetailFailed, doneCallback);
        }

        private void OnDetailsLoaded(IEnumerable<MediumItemWithLazyLoad> mediaList)
        {
            Media = new ObservableCollection<MediumItemWithLazyLoad>(mediaList);
            // FullPicture is raised because LoadDetails has loaded the photo into the entity
            // during the async call.
            RaisePropertyChanged(() => FullPicture);
        }

        private ICollection<MediumItemWithLazyLoad> LoadDetails()
        {
            // The managers are resolved from a child lifetime scope instead of the injected
            // fields, and the scope is disposed when this method returns.
            using (var dispatcherScope = scope.BeginLifetimeScope())
            {
                var peopleManager = dispatcherScope.Resolve<IPeopleManager>();
                var jobManager = dispatcherScope.Resolve<IJobManager>();
                // Only media whose management status is HandedOver are shown. Every other medium of the
                // person in the current locking plan is left out.
                var mediaList = peopleManager.GetMediaInCurrentLockingPlanForPerson(Id, false)
                   .Where(m => m.MediumManagementStatusId == Data.Model.Media.MediaManagementStatus.HandedOver)
                   .Select(m => new MediumItemWithLazyLoad(m, UiServices,mediaManager))
                   .ToList();

                // Job counts are keyed by medium id as a pair: Item1 becomes the pending jobs and
                // Item2 the transferred jobs. Media with no entry keep their default counts.
                var statistic = jobManager.GetAllUnfinishedMediumJobsCounts();
                foreach (var mediaItem in mediaList)
                {
                    if (statistic.TryGetValue(mediaItem.Id, out var result))
                    {
                        mediaItem.PendingJobs = result.Item1;
                        mediaItem.TransferredJobs = result.Item2;
                    }
                }

                // The photo is loaded through the same child scope, before that scope is disposed.
                LoadPhoto(dispatcherScope);
                return mediaList;
            }
        }

        /// <summary>
        /// Loads the photo into the current entity with a manager resolved from the given scope.
        /// The caller owns that scope and disposes it.
        /// </summary>
        public void LoadPhoto(ILifetimeScope dispatcherScope) {
            var peopleManager = dispatcherScope.Resolve<IPeopleManager>();
            peopleManager.LoadPhotoForPerson(Entity);
        }

        private void OnLoadDetailFailed(Exception e)
        {
            // A failed load still clears IsBusy and marks the row expanded, so a later collapse is
            // not refused. An error info bar is posted through the messenger.
            IsBusy = false;
            IsExpanded = true;
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(PeopleStrings.PersonDetailsLoadFailedInfoBarMessage));
        }


        public void CollapseDetails(RowAllowEventArgs args)
        {
            // Refused while a load is running. Otherwise it drops the media collection and lets
            // the row collapse. Unlike ExpandDetails, args must not be null here.
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }
            Media = null;
            IsExpanded = false;
            args.Allow = true;
            args.Handled = true;
        }

        public void RefreshPersonStatus()
        {
            // The getter reads the status lookup again, so raising the change makes bindings show
            // the current name for the stored status id.
            RaisePropertyChanged(() => PersonStatus);
        }

        private void OnIdLinkClicked()
        {
            // Sends a messenger request to open the view keyed "PeopleGrid" with focus on this
            // person's id.
            MessengerInstance.Send(new OpenViewWithFocusMessage("PeopleGrid", Id));
        }
    }
}
