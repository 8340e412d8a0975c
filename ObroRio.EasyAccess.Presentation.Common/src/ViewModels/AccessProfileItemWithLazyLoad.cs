/*
 * A grid row view model for an access profile that loads the profile's assigned media only when
 * the row is expanded. ExpandDetails accepts the grid's expand request and calls LoadDetailsAsync.
 * That method sets IsBusy and passes LoadAssignedMedia, a success continuation, OnLoadDetailFailed
 * and the caller's callback to the dispatcher service's RunAsyncAndContinue. On success each
 * medium is wrapped in a MediumItemViewModel and published as AssignedMedia. On failure the busy
 * flag is cleared and an error info-bar message is sent. CollapseDetails drops the loaded media so
 * the next expansion loads them again, and both expand and collapse are refused while IsBusy is
 * set.
 */
namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    using DevExpress.Xpf.Grid;

    using GalaSoft.MvvmLight.Messaging;

    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Access;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Presentation.Common.Helpers;
    using ObroRio.EasyAccess.Presentation.Common.Messages;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class AccessProfileItemWithLazyLoad : AccessProfileItem, IViewModelWithDetails
    {
        /// <summary>
        /// Supplies the DispatcherService that LoadDetailsAsync uses to run the media load together
        /// with its continuations.
        /// </summary>
        private readonly IUiServicesFacade uiServices;

        private readonly IAccessProfileManager accessProfileManager;

        private readonly IMediaManager mediaManager;

        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Null until the first successful load, and set back to null on collapse.
        /// </summary>
        private ObservableCollection<MediumItemViewModel> assignedMedia;

        public AccessProfileItemWithLazyLoad(AccessProfile accessProfile, IUiServicesFacade uiServices, IAccessProfileManager accessProfileManager, IMediaManager mediaManager, ICurrentUserManager currentUserManager)
            : base(accessProfile)
        {
            if (uiServices == null)
            {
                throw new ArgumentNullException(nameof(uiServices));
            }

            if (accessProfileManager == null)
            {
                throw new ArgumentNullException(nameof(accessProfileManager));
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            this.uiServices = uiServices;
            this.accessProfileManager = accessProfileManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
        }

        /// <summary>
        /// True after a load succeeds or fails, and false after collapse; the private setter raises
        /// no change notification.
        /// </summary>
        public bool IsExpanded
        {
            get; private set;
        }

        public ObservableCollection<MediumItemViewModel> AssignedMedia
        {
            get
            {
                return this.assignedMedia;
            }

            set
            {
                this.assignedMedia = value;
                this.RaisePropertyChanged(() => AssignedMedia);
            }
        }

        public void RefreshExpandedDetails(Action doneCallback = null)
        {
        }

        /// <summary>
        /// args is null when the call comes from code rather than from a grid event. While a load
        /// is running, the request is refused through ExpandHelper and nothing else happens.
        /// </summary>
        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            if (this.IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);

                return;
            }

            if (args != null)
            {
                // Allowing and handling the event lets the grid open the row right away, before
                // the media arrive.
                args.Allow = true;
                args.Handled = true;
            }

            this.LoadDetailsAsync(doneCallback);
        }

        private void LoadDetailsAsync(Action doneCallback)
        {
            // Setting busy before the load starts means any expand or collapse during the load is
            // refused.
            IsBusy = true;

            this.uiServices.DispatcherService.RunAsyncAndContinue(
                this.LoadAssignedMedia,
                assignedMediaList =>
                {
                    // The loaded list is copied into a new collection, and the AssignedMedia
                    // setter raises PropertyChanged so bound detail views update.
                    this.AssignedMedia = new ObservableCollection<MediumItemViewModel>(assignedMediaList);

                    IsExpanded = true;

                    IsBusy = false;
                },
                this.OnLoadDetailFailed,
                doneCallback);
        }

        public void CollapseDetails(RowAllowEventArgs args)
        {
            if (this.IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);

                return;
            }

            // Clearing the media here is what forces a fresh load on the next expansion.
            this.AssignedMedia = null;
            IsExpanded = false;

            // Unlike ExpandDetails, args is used without a null check, so callers must pass the
            // grid's event arguments.
            args.Allow = true;
            args.Handled = true;
        }

        private ICollection<MediumItemViewModel> LoadAssignedMedia()
        {
            // Asks for the media of the current locking plan for this profile's Id and wraps each
            // one with the shared mediaManager.
            return this.accessProfileManager.GetCurrentLockingPlanMediaForAccessProfile(Id)
                .Select(m => new MediumItemViewModel(m, this.mediaManager)).ToList();
        }

        private void OnLoadDetailFailed(Exception e)
        {
            IsBusy = false;
            // The row is marked expanded even on failure. The exception is not shown; only the
            // fixed localized load-failed message is sent.
            IsExpanded = true;

            MessengerInstance.Send(OpenInfoBarMessage.CreateError(AccessProfileStrings.AccessProfileDetailsLoadFailed));
        }
    }
}
