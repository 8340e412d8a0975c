using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class MediumItemWithLazyLoad : MediumItemViewModel, IViewModelWithDetails
    {
        private readonly IUiServicesFacade uiServices;
        /// <summary>
        /// A separate copy of the manager that the base class also receives. The constructor
        /// requires it to be non-null.
        /// </summary>
        private readonly IMediaManager mediaManager;

        private ObservableCollection<AccessProfileItem> accessProfiles;
        private int pendingJobs;
        private int transferredJobs;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediumItemWithLazyLoad" /> class.
        /// </summary>
        /// <param name="medium">The media.</param>
        /// <param name="uiServices">The UI services.</param>
        /// <param name="mediaManager">The media manager.</param>
        public MediumItemWithLazyLoad(
            Medium medium,
            IUiServicesFacade uiServices,
            IMediaManager mediaManager)
            : base(medium, mediaManager)
        {
            if (uiServices == null)
            {
                throw new ArgumentNullException(nameof(uiServices));
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            this.uiServices = uiServices;
            this.mediaManager = mediaManager;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is details expanded.
        /// </summary>
        public bool IsExpanded { get; private set; }

        /// <summary>
        /// Gets the access profiles.
        /// </summary>
        public ObservableCollection<AccessProfileItem> AccessProfiles
        {
            get
            {
                return accessProfiles;
            }

            set
            {
                accessProfiles = value;
                RaisePropertyChanged(() => AccessProfiles);
            }
        }

        /// <summary>
        /// Gets the pending jobs count for entities in details view.
        /// </summary>
        public int PendingJobs
        {
            get
            {
                return pendingJobs;
            }

            set
            {
                pendingJobs = value;
                RaisePropertyChanged(() => PendingJobs);
                RaisePropertyChanged(() => JobStatusText);
            }
        }

        /// <summary>
        /// Gets the transferred jobs count for entities in details view.
        /// </summary>
        public int TransferredJobs
        {
            get
            {
                return transferredJobs;
            }

            set
            {
                transferredJobs = value;
                RaisePropertyChanged(() => TransferredJobs);
                RaisePropertyChanged(() => JobStatusText);
            }
        }

        /// <summary>
        /// Gets pending / transferred jobs count
        /// </summary>
        public string JobStatusText
        {
            get
            {
                // Job counts are shown only for electronic media. Other media get an empty string.
                return IsElectronicMedium ? pendingJobs + " / " + transferredJobs : string.Empty;
            }
        }

        /// <summary>
        /// Indicates whether this is an electronic medium.
        /// </summary>
        public bool IsElectronicMedium
        {
            get { return Medium is IElectronicMediumBase; }
        }

        /// <summary>
        /// Gets the details information from database again.
        /// </summary>
        /// <param name="doneCallback">The done callback.</param>
        public void RefreshExpandedDetails(System.Action doneCallback = null)
        {
        }

        /// <summary>
        /// Starts details expand process.
        /// </summary>
        /// <param name="args">The grid event args</param>
        /// <param name="doneCallback">The action to execute when all other actions are done</param>
        public void ExpandDetails(RowAllowEventArgs args = null, System.Action doneCallback = null)
        {
            // While a load is running, further expand requests are refused instead of starting a
            // second load.
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            if (args != null)
            {
                // Marking the event allowed and handled lets the grid expand the row at once. The
                // data arrives later.
                args.Allow = true;
                args.Handled = true;
            }

            LoadDetailsAsync(doneCallback);
        }

        /// <summary>
        /// Loads all details information from database async asynchronous.
        /// </summary>
        /// <param name="doneCallback">The action to be executed after all loading is done.</param>
        private void LoadDetailsAsync(System.Action doneCallback)
        {
            // The busy flag is set before the async work starts, so a repeated expand during
            // loading is refused.
            IsBusy = true;

            uiServices.DispatcherService.RunAsyncAndContinue(
                LoadAssignedMedia,
                accessProfilesList =>
                {
                    // The list is replaced wholesale, so a binding sees one property change rather
                    // than many item additions.
                    AccessProfiles = new ObservableCollection<AccessProfileItem>(accessProfilesList);

                    IsExpanded = true;
                    IsBusy = false;
                },
                OnLoadDetailFailed,
                doneCallback);
        }

        /// <summary>
        /// Removes details rows from the display.
        /// Collapses the detail view and removes information
        /// to save memory.
        /// </summary>
        /// <param name="args">The grid event args</param>
        public void CollapseDetails(RowAllowEventArgs args)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, null);
                return;
            }

            // Dropping the list on collapse frees the loaded profiles. The next expand reloads
            // them.
            AccessProfiles = null;
            IsExpanded = false;

            // Unlike ExpandDetails, this needs non-null args.
            args.Allow = true;
            args.Handled = true;
        }

        /// <summary>
        /// Loads the information about assigned media.
        /// </summary>
        /// <returns>The media profiles to which the media is assigned</returns>
        private ICollection<AccessProfileItem> LoadAssignedMedia()
        {
            // Only access profiles in the current locking plan are loaded, filtered by this
            // medium's Id.
            return mediaManager.GetAccessProfilesInCurrentLockingPlanForMedia(Id)
                               .Select(am =>
                               {
                                   return new AccessProfileItem(am);
                               })
                               .ToList();
        }

        /// <summary>
        /// Handles the failure of details loading.
        /// </summary>
        /// <param name="e">The exception, which has been thrown while trying to load details.</param>
        private void OnLoadDetailFailed(Exception e)
        {
            IsBusy = false;
            // On failure the row still counts as expanded and AccessProfiles keeps its previous
            // value. The error goes to the info bar by message.
            IsExpanded = true;

            MessengerInstance.Send(OpenInfoBarMessage.CreateError(MediaStrings.MediumDetailsLoadFailed));
        }
    }
}
