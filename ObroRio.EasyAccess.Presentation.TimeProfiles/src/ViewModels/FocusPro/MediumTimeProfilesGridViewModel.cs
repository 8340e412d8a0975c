/*
 * Lists the medium time profiles of the current locking plan in a grid and lets the user create,
 * modify, delete and assign access profiles to them. Data comes from the media manager, and each
 * entity is wrapped in its own MediumTimeProfileViewModel. The constructor attaches handlers to
 * shared shell commands, each gated by a selection check and, for most commands, a numeric
 * permission code; Cleanup removes them again. Create, modify and assign open modal dialogs
 * through the messenger, and the affected row is refreshed when a dialog reports that it has
 * closed. Deletion confirms first, validates every selected profile, and saves all deletions in
 * one unit of work, reverting them if saving fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.FocusPro
{
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public sealed class MediumTimeProfilesGridViewModel : GridViewModelBase<MediumTimeProfileViewModel, MediumTimeProfile>
    {
        private readonly IMediaManager mediaManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IShellCommands shellCommands;
        private readonly IAccessProfileManager accessProfileManager;
        private readonly IJobManager jobManager;
        /// <summary>
        /// Used only inside the command predicates to check the permission code that goes with each
        /// command.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Double-clicking a row runs the shared modify command, so it is enabled under the same
        /// single-selection rule as Modify.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand => shellCommands.ModifyMediumTimeProfileCommand;

        public MediumTimeProfilesGridViewModel( IMediaManager mediaManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IShellCommands shellCommands, 
            IAccessProfileManager accessProfileManager, IJobManager jobManager, ICurrentUserManager currentUserManager, ILogger logger ) : base( uiServices, shellCommands, logger )
        {
            // The checks run before any field is assigned, so a missing dependency stops
            // construction before any command or message registration.
            if( mediaManager == null )
                throw new ArgumentNullException( "mediaManager" );
            if( unitOfWork == null )
                throw new ArgumentNullException( "unitOfWork" );
            if( shellCommands == null )
                throw new ArgumentNullException( "shellCommands" );
            if( accessProfileManager == null )
                throw new ArgumentNullException( "accessProfileManager" );
            if( jobManager == null )
                throw new ArgumentNullException( "jobManager" );

            this.mediaManager = mediaManager;
            this.unitOfWork = unitOfWork;
            this.shellCommands = shellCommands;
            this.accessProfileManager = accessProfileManager;
            this.jobManager = jobManager;
            this.currentUserManager = currentUserManager;
            // Starts not busy; only row expansion sets it to true, and it is cleared again once
            // the expansion finishes.
            IsBusy = false;

            expandAccessProfileRowCommand = new SafeRelayCommand<RowAllowEventArgs>( OnExpandAccessProfileRow, Logger );
            collapseAccessProfileRowCommand = new SafeRelayCommand<RowAllowEventArgs>( OnCollapseAccessProfileRow, Logger );

            // Each handler registered on a shared shell command pairs its action with a predicate;
            // here creation needs no selection, only permission code 6001.
            this.shellCommands.NewMediumTimeProfileCommand.RegisterCommand(
                new SafeRelayCommand( CreateTimeProfile, () => CreateTimeProfileCanExecute() && this.currentUserManager.CanExecute( 6001 ) ) );

            // Modify is gated only by selection, with no permission code.
            this.shellCommands.ModifyMediumTimeProfileCommand.RegisterCommand(
                new SafeRelayCommand( ModifyTimeProfile, () => ModifyTimeProfileCanExecute() ) );

            this.shellCommands.DeleteMediumTimeProfileCommand.RegisterCommand(
                new SafeRelayCommand( DeleteTimeProfiles, () => DeleteTimeProfileCanExecute() && this.currentUserManager.CanExecute( 6004 ) ) );

            this.shellCommands.MediumTimeProfileAssignAccessProfileCommand.RegisterCommand(
                new SafeRelayCommand( AssignAccessProfile, () => AssignAccessProfileCanExecute() && this.currentUserManager.CanExecute( 6005 ) ) );

            // Print preview is not done here; a GridPrintPreviewMessage is sent, and the command
            // is enabled by the base CanExecute plus permission code 6006.
            this.shellCommands.GridPrintPreviewCommand.RegisterCommand(
                new SafeRelayCommand( () =>
                {
                    MessengerInstance.Send( new GridPrintPreviewMessage() );
                }, () => CanExecute() && this.currentUserManager.CanExecute( 6006 ) ) );

            // Both dialog types lead to RefreshRow when they close, so the edited row is reloaded
            // in the grid.
            MessengerInstance.Register<ModalDialogClosedMessage<MediumTimeProfileViewModel>>( this, OnTimeProfileDetailClosed );
            MessengerInstance.Register<ModalDialogClosedMessage<MediumTimeProfileAssignAccessProfilesViewModel>>( this, AccessProfileAssignDetailClosed );
        }

        /// <summary>
        /// Undoes every command and messenger registration made in the constructor, so the shared
        /// shell commands and the messenger no longer call into this instance.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            shellCommands.NewMediumTimeProfileCommand.UnregisterCommand();
            shellCommands.ModifyMediumTimeProfileCommand.UnregisterCommand();
            shellCommands.DeleteMediumTimeProfileCommand.UnregisterCommand();
            shellCommands.MediumTimeProfileAssignAccessProfileCommand.UnregisterCommand();
            shellCommands.GridPrintPreviewCommand.UnregisterCommand();
            MessengerInstance.Unregister( this );
        }

        /// <summary>
        /// One view model per entity, built through CreateEmptyViewModel and then given its entity
        /// with SetEntity; an empty result gives an empty list.
        /// </summary>
        private IList<MediumTimeProfileViewModel> LoadTimeProfiles()
        {
            IEnumerable<MediumTimeProfile> medTimeProfiles = mediaManager.GetMediumTimeProfilesForCurrentLockingPlan();
            var tpViewModels = new List<MediumTimeProfileViewModel>();
            foreach( MediumTimeProfile profile in medTimeProfiles )
            {
                MediumTimeProfileViewModel tpViewModel = CreateEmptyViewModel();
                tpViewModel.SetEntity( profile );
                tpViewModels.Add( tpViewModel );
            }
            return tpViewModels;
        }

        protected override MediumTimeProfileViewModel CreateEmptyViewModel()
        {
            // Each item view model gets the same services as the grid, so edits in a detail dialog
            // go through the same unit of work.
            return new MediumTimeProfileViewModel( mediaManager, unitOfWork, UiServices, accessProfileManager, jobManager, currentUserManager, null );
        }

        #region Utility
        protected override IList<MediumTimeProfileViewModel> LoadData()
        {
            return LoadTimeProfiles();
        }

        /// <summary>
        /// Shows an error info bar whose retry view model carries the grid key and the id to focus
        /// after a successful retry.
        /// </summary>
        protected override void OnDataLoadFailed( Exception e, int? idToFocus )
        {
            MessengerInstance.Send( OpenInfoBarMessage.CreateError( "InfoBarMessageWithButton",
                new RetryRefreshViewModel( "MediumTimeProfilesGrid", idToFocus, Logger )
                {
                    Caption = TimeProfilesStrings.TimeProfilesLoadFailedInfoBarCaption,
                    Message = TimeProfilesStrings.TimeProfilesLoadFailedInfoBarMessage,
                    ActionText = TimeProfilesStrings.TimeProfilesLoadFailedInfoBarButtonText,
                } ) );
        }
        #endregion //Utility

        #region Commands
        #region CreateTimeProfile
        private void CreateTimeProfile()
        {
            // A new, empty view model is opened in the detail dialog; the result comes back
            // through OnTimeProfileDetailClosed.
            var msg = new OpenModalDialogMessage<MediumTimeProfileViewModel>( "MediumTimeProfileDetail", CreateEmptyViewModel() );
            MessengerInstance.Send( msg );
        }
        #endregion

        #region ModifyTimeProfile
        private void ModifyTimeProfile()
        {
            // Single() throws unless exactly one item is selected, which
            // ModifyTimeProfileCanExecute ensures before the command can run.
            var msg = new OpenModalDialogMessage<MediumTimeProfileViewModel>( "MediumTimeProfileDetail", SelectedItems.Single() );
            MessengerInstance.Send( msg );
        }
        #endregion

        #region DeleteTimeProfiles
        private void DeleteTimeProfiles()
        {
            MessageBoxResult messageResult =
                    UiServices.MessageBoxService.ShowMessage( TimeProfilesStrings.TimeProfileDeleteConfirmation,
                        TimeProfilesStrings.TimeProfileDeleteConfirmationHeader, MessageBoxButton.YesNo );
            // Any answer other than Yes, including closing the box, cancels without changes.
            if( messageResult != MessageBoxResult.Yes )
                return;

            // The selection is copied to a list because SelectedItems is cleared before the rows
            // are removed from Data.
            List<MediumTimeProfileViewModel> tpToRemoveViewModels = SelectedItems.ToList();
            // All profiles are validated before any is deleted; the first one that fails shows its
            // errors and aborts the whole deletion, so nothing is deleted.
            foreach( MediumTimeProfileViewModel viewModel in tpToRemoveViewModels )
            {
                ValidationResult<MediumTimeProfile> validationResult = mediaManager.CanDeleteMediumTimeProfile( viewModel.Entity );
                if( !validationResult.IsValid )
                {
                    // With two validation errors, the message shows them on two lines.
                    string errorMessage = string.Join( Environment.NewLine, validationResult.EntityValidationErrors );
                    UiServices.MessageBoxService.ShowMessage( errorMessage );
                    return;
                }
            }

            // Deletions are only staged until the single SaveChanges, so either all of them are
            // stored or, on any exception, every entity is reverted and the grid is left as it
            // was.
            try
            {
                tpToRemoveViewModels.ForEach( tp => mediaManager.DeleteMediumTimeProfile( tp.Entity ) );
                unitOfWork.SaveChanges();
            }
            catch
            {
                tpToRemoveViewModels.ForEach( tp => mediaManager.RevertChanges( tp.Entity ) );
                UiServices.MessageBoxService.ShowMessage( TimeProfilesStrings.TimeProfileDeleteFailed );
                return;
            }

            // Rows are only removed after a successful save, so the grid never drops profiles that
            // are still stored.
            SelectedItems.Clear();
            // The removals are grouped inside PostponeEvents, so the collection's change events
            // are held until the block is disposed.
            using( Data.PostponeEvents() )
            {
                //Trigger "rebuild" in the grid view
                foreach( MediumTimeProfileViewModel tpViewModel in tpToRemoveViewModels )
                    Data.Remove( tpViewModel );
            }
            // The success message is shown only after the rows have been removed.
            UiServices.MessageBoxService.ShowMessage( TimeProfilesStrings.TimeProfileDeleteSuccess );
        }
        #endregion DeleteTimeProfiles
            
        #region AssignAccessProfile
        private void AssignAccessProfile()
        {
            // Opens the assign dialog for the single selected profile;
            // AccessProfileAssignDetailClosed handles its close.
            MessengerInstance.Send( new OpenModalDialogMessage<MediumTimeProfileViewModel>( "MediumTimeProfileAssignAccessProfilesDetail", SelectedItems.Single() ) );
        }
        #endregion

        #region CreateTimeProfileCanExecute
        /// <summary>
        /// Always true, so New depends only on permission code 6001.
        /// </summary>
        private bool CreateTimeProfileCanExecute()
        {
            return true;
        }
        #endregion

        #region ModifyTimeProfileCanExecute
        /// <summary>
        /// Modify needs exactly one selected row.
        /// </summary>
        private bool ModifyTimeProfileCanExecute()
        {
            return CanExecuteForSingleSelectedItem();
        }
        #endregion

        #region DeleteTimeProfileCanExecute
        /// <summary>
        /// Delete accepts any selection that the base class allows for all selected items, so
        /// several profiles can be deleted at once.
        /// </summary>
        private bool DeleteTimeProfileCanExecute()
        {
            return CanExecuteForAllSelectedItems();
        }
        #endregion

        #region AssignAccessProfileCanExecute
        /// <summary>
        /// Assign works on one profile at a time, like Modify.
        /// </summary>
        private bool AssignAccessProfileCanExecute()
        {
            return CanExecuteForSingleSelectedItem();
        }
        #endregion

        #endregion //Commands

        #region Grid handling
        private readonly SafeRelayCommand<RowAllowEventArgs> expandAccessProfileRowCommand;
        public ICommand ExpandAccessProfileRowCommand => expandAccessProfileRowCommand;

        /// <summary>
        /// The row is expected to be an AccessProfileItemWithLazyLoad; IsBusy stays true until
        /// ExpandDetails calls back, which may happen after this method returns.
        /// </summary>
        private void OnExpandAccessProfileRow( RowAllowEventArgs args )
        {
            var timeProfileRow = args.Row as AccessProfileItemWithLazyLoad;
            IsBusy = true;
            timeProfileRow.ExpandDetails( args, () =>
            {
                IsBusy = false;
            } );
        }

        private readonly SafeRelayCommand<RowAllowEventArgs> collapseAccessProfileRowCommand;
        public ICommand CollapseAccessProfileRowCommand => collapseAccessProfileRowCommand;

        /// <summary>
        /// Collapsing has no busy state because there is nothing to load.
        /// </summary>
        private void OnCollapseAccessProfileRow( RowAllowEventArgs args )
        {
            var apRow = args.Row as AccessProfileItemWithLazyLoad;
            apRow.CollapseDetails( args );
        }
        #endregion

        #region Message handling
        /// <summary>
        /// Fires for both the New and the Modify dialog, since both use MediumTimeProfileViewModel.
        /// </summary>
        private void OnTimeProfileDetailClosed( ModalDialogClosedMessage<MediumTimeProfileViewModel> closedMessage )
        {
            RefreshRow( closedMessage );
        }

        private void AccessProfileAssignDetailClosed( ModalDialogClosedMessage<MediumTimeProfileAssignAccessProfilesViewModel> closedMessage )
        {
            RefreshRow( closedMessage );
        }
        #endregion

        /// <summary>
        /// Override for the base class's lookup of a single profile by id; it loads the profile
        /// with its details through the media manager.
        /// </summary>
        protected override MediumTimeProfile GetEntity( int id )
        {
            return mediaManager.GetMediumTimeProfileIncludingDetails( id );
        }
    }
}
