/*
 * A wizard page view model that lets the user move electronic media between an unassigned and an
 * assigned list for one access profile. NavigatingTo reads the profile id from the wizard store,
 * reloads the entity and starts a background load; its continuation fills both lists on the
 * captured synchronization context or reports the failure. The assign and unassign commands move
 * the selected items, update the entity's AssignedMedia and each medium's occupied blocks, and
 * record job reference changes in one shared handler. When the page is left with the Save command,
 * NavigatingFrom validates and calls EndEdit, the OnEndEdit override sends the recorded changes
 * through the command bus, and the outcome is written to the store under "MediaAssigned".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.AccessProfiles;
using ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.ViewModels
{
	/// <summary>
	/// Used to choose which media are assigned to the access profile
	/// </summary>
	[PhilosophySpecific(Philosophy.FocusPro)]
    public class AssignMediaViewModel : EditableEntityViewModel<AccessProfile>, INavigationPage
	{
		private readonly IAccessProfileManager accessProfileManager;
		private readonly IJobManager jobManager;
		private readonly ILogger logger;
		private readonly ICommandBus commandBus;
		private readonly ICurrentUserManager currentUserManager;

		private IWizardHost wizardHost;
	    /// <summary>
	    /// Collects job reference modifications across every assign and unassign on this page;
	    /// OnEndEdit sends its JobModifications with the save request.
	    /// </summary>
	    private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();
	    /// <summary>
	    /// Written on a pool thread by LoadDataAsync and read by FillAssignmentCollections in the
	    /// continuation; InitializeData sets it to null before each load.
	    /// </summary>
	    private IEnumerable<StandardUseElectronicMedium> electronicMedia;

        private BindingList<AccessProfileElectronicMediumItem> assignedMedia;
	    /// <summary>
	    /// The two selection lists drive the commands: each command can execute only while its
	    /// selection list has at least one item.
	    /// </summary>
	    private BindingList<AccessProfileElectronicMediumItem> selectedAssignedMedia;
	    private BindingList<AccessProfileElectronicMediumItem> unassignedMedia;
	    private BindingList<AccessProfileElectronicMediumItem> selectedUnassignedMedia;

        public ICommand AssignMediumCommand { get; private set; }
        public ICommand UnassignMediumCommand { get; private set; }
		public IInfoBarService InfoBar { get; private set; }

        public BindingList<AccessProfileElectronicMediumItem> AssignedMedia 
        { 
            get
            {
                return assignedMedia;
            }
            set
            {
                Set(() => AssignedMedia, ref assignedMedia, value);
            }
        }

		public BindingList<AccessProfileElectronicMediumItem> SelectedAssignedMedia
		{
			get
			{
				return selectedAssignedMedia;
			}
			set
			{
				Set(() => SelectedAssignedMedia, ref selectedAssignedMedia, value);
			}
		}

        public BindingList<AccessProfileElectronicMediumItem> UnassignedMedia 
        { 
            get
            {
                return unassignedMedia;
            }
            set
            {
                Set(() => UnassignedMedia, ref unassignedMedia, value);
            }
        }

		public BindingList<AccessProfileElectronicMediumItem> SelectedUnassignedMedia
		{
			get
			{
				return selectedUnassignedMedia;
			}
			set
			{
				Set(() => SelectedUnassignedMedia, ref selectedUnassignedMedia, value);
			}
		}

		public AssignMediaViewModel(IAccessProfileManager accessProfileManager, IJobManager jobManager,
			IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, ILogger logger, IInfoBarService infoBarService,
            ICommandBus commandBus, ICurrentUserManager currentUserManager,
			ViewModelParameters viewModelParameters = null)
			: base(accessProfileManager.AccessProfileManipulator, unitOfWork, uiServices, viewModelParameters)
		{
			this.accessProfileManager = accessProfileManager;
			this.jobManager = jobManager;
			this.logger = logger;
			this.commandBus = commandBus;
		    this.currentUserManager = currentUserManager;

			InfoBar = infoBarService;

            AssignMediumCommand = new SafeRelayCommand(AssignMediumExecute, AssignCommandCanExecute);
			UnassignMediumCommand = new SafeRelayCommand(UnassignMediumExecute, UnassignCommandCanExecute);

			assignedMedia = new BindingList<AccessProfileElectronicMediumItem>();
			selectedAssignedMedia = new BindingList<AccessProfileElectronicMediumItem>();
			unassignedMedia = new BindingList<AccessProfileElectronicMediumItem>();
			selectedUnassignedMedia = new BindingList<AccessProfileElectronicMediumItem>();
		}

		public bool NavigatingFrom(WizardContext context)
		{
			// Starts true, so leaving the page with any command other than "Save" is always
			// allowed and skips saving.
			var allOk = true;

			// We only save when the save command is clicked
			if (string.Equals(context.ExecutingCommand, "Save"))
			{
				MessengerInstance.Send(new UpdateBusyIndicatorState(true, CommonStrings.Saving));

				if (Validate())
				{
					allOk = SaveChanges();
					// Written only after a valid save attempt; on invalid input the key keeps the
					// false set in NavigatingTo.
					context.Store["MediaAssigned"] = allOk;
				}
				else
				{
					InfoBar.SetError(CommonStrings.ErrorSaveEntity);
					allOk = false;
				}

				// Sent after both the valid and the invalid branch, so the busy indicator shown
				// above is always cleared.
				MessengerInstance.Send(new UpdateBusyIndicatorState(false));
			}

			return allOk;
		}

		public void NavigatingTo(WizardContext context, IWizardHost host)
		{
			wizardHost = host;
			// Reset on every entry so later pages see false until a save on this page succeeds.
			context.Store["MediaAssigned"] = false;

			if (context.Store.Keys.Contains("SelectedAccessProfileId"))
			{
				// The unboxing cast requires the store to hold an int under this key. An id of 0
				// means no profile is selected, and the entity and lists stay as they were.
				var selectedId = (int) context.Store["SelectedAccessProfileId"];

				if (selectedId != 0)
				{
					ResetEntity(selectedId);
					InitializeData();
				}
			}
		}

		public void ResetEntity(int id)
		{
			var profile = accessProfileManager.GetAccessProfile(id);

			// A missing profile leaves the previous entity in place, yet NavigatingTo still
			// reloads the lists for it.
			if (profile != null)
			{
				SetEntity(profile);
			}
		}

		public override bool Validate()
		{
			// The && short-circuits, so the media items are checked only when the base validation
			// passes.
			return base.Validate() && AssignedMedia.All(m => m.IsValid);    // Have to be valid before we save the entity
		}

		private void AssignMediumExecute()
		{
			// The local shadows the field, which is why the field is reached through "this."
			// below.
			var assignedMedia = SelectedUnassignedMedia.ToArray();

			using (new BindingListEventsPostponer<AccessProfileElectronicMediumItem>(new List<BindingList<AccessProfileElectronicMediumItem>> { this.assignedMedia, unassignedMedia }))
			{
				foreach (var assignedMedium in assignedMedia)
				{
					unassignedMedia.Remove(assignedMedium);     // No longer part of the list of unassigned media
					this.assignedMedia.Add(assignedMedium);     // Must go into the list of assigned media
					Entity.AssignedMedia.Add(assignedMedium.Medium);    // And must be added to the overall collection
					// Example: with BlockSize 4, a medium with 10 occupied blocks goes to 14;
					// unassigning subtracts the same amount and restores 10.
					assignedMedium.Medium.MediumCapacity.OccupiedBlocks += Entity.BlockSize;
				}
			}

			// Each moved item is revalidated after its capacity change, so Validate at save time
			// sees the updated state.
			assignedMedia.ForEach2(m => m.Validate());

			var mediumIds = assignedMedia.Select(t => t.Medium.Id).ToList();            
		    // The command runs only when the selection is non-empty, so First() has an element;
		    // the runtime type of the first medium is passed for the whole batch of ids.
		    jobTriggeringHandler.AddJobReferenceModifications<StandardFocusElectronicMedium, ICollection<AccessProfile>>(assignedMedia.First().Medium.GetType(),
		        mediumIds, m => m.AccessProfiles, Entity);
		}

		private bool AssignCommandCanExecute()
		{
			return SelectedUnassignedMedia.Count > 0;
		}

		private void UnassignMediumExecute()
		{				
			var unassigned = SelectedAssignedMedia.ToArray();	// Trick with an extra array to avoid Enumeration was modified exceptions
			
			using (new BindingListEventsPostponer<AccessProfileElectronicMediumItem>(new List<BindingList<AccessProfileElectronicMediumItem>> { assignedMedia, unassignedMedia }))
			{
				foreach (var medium in unassigned)
				{
					assignedMedia.Remove(medium);
					unassignedMedia.Add(medium);
					Entity.AssignedMedia.Remove(medium.Medium);
                    // Mirrors the addition in AssignMediumExecute so that an assign followed by an
                    // unassign leaves the block count unchanged.
                    medium.Medium.MediumCapacity.OccupiedBlocks -= Entity.BlockSize;
				}
			}

		    unassigned.ForEach2(m => m.Validate());
           
            var mediumIds = unassigned.Select(t => t.Medium.Id).ToList();
            // Records the removal of references for the same medium ids, using the first item's
            // runtime type as on assign.
            jobTriggeringHandler.RemoveJobReferenceModifications<StandardFocusElectronicMedium, ICollection<AccessProfile>>(unassigned.First().Medium.GetType(),
                mediumIds, m => m.AccessProfiles, Entity);
		}

		private bool UnassignCommandCanExecute()
		{
			return SelectedAssignedMedia.Count > 0;
		}

		/// <summary>
		/// Makes a call for data to the services
		/// </summary>
		private void InitializeData()
		{
			AssignedMedia.Clear();
			UnassignedMedia.Clear();

			electronicMedia = null;

		    // The cultures are captured on the calling thread and applied to the pool thread, so
		    // the load runs under the same culture settings as the UI.
		    CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
		    CultureInfo currentUiCulture = Thread.CurrentThread.CurrentUICulture;
			// The continuation is scheduled on the caller's synchronization context, so
			// InitializeData must be called from a thread that has one; the bound lists are then
			// changed only there.
			Task.Run(() =>
				{
				    Thread.CurrentThread.CurrentCulture = currentCulture;
				    Thread.CurrentThread.CurrentUICulture = currentUiCulture;
					LoadDataAsync();
				}).ContinueWith(task =>
				{
					if (task.IsFaulted && task.Exception != null)
					{
						// Only the first inner exception of the flattened aggregate is reported
						// and logged.
						var e = task.Exception.Flatten().InnerExceptions.First();
						OnDataLoadFailed(e);
					}
					else
					{
						// Reached only when the load did not fault, so electronicMedia has been
						// set by LoadDataAsync.
						FillAssignmentCollections();
					}

					MessengerInstance.Send(new UpdateBusyIndicatorState(false));
				}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void LoadDataAsync()
		{
			electronicMedia = accessProfileManager.GetElectronicFocusProMedia();
			accessProfileManager.GetAccessProfileWithAssignedMedia(Entity.Id);
		}

		private void OnDataLoadFailed(Exception e)
		{
			InfoBar.SetError(CommonStrings.LoadOfDataFailed);
			// Logs the exception together with the id of the profile being edited.
			logger.Error(e, "Loading of data in ViewModel {0} / with AccessProfile Id {1} failed",
				typeof(AccessProfileAssignMediaViewModel), Entity.Id);
		}

		/// <summary>
		/// Fills the assigned and unassigned collections with view models
		/// </summary>
		private void FillAssignmentCollections()
		{
			// Assigned to/not assigned to this access profile
			foreach (var m in electronicMedia)
			{
				// Membership is tested with ==, so the match depends on AccessProfile's equality;
				// a medium goes to the assigned list only if its AccessProfiles contains the
				// current entity.
				if (m.AccessProfiles.Any(ap => ap == Entity))
				{
					AssignedMedia.Add(new AccessProfileElectronicMediumItem(m));
				}
				else
				{
					UnassignedMedia.Add(new AccessProfileElectronicMediumItem(m));
				}
			}
		}

		/// <summary>
		/// Hands the media assignment jobs recorded on assign and unassign to the command bus before
		/// the unit of work is saved; a failure response fails the save.
		/// </summary>
		protected override void OnEndEdit()
		{
			// .Result blocks until the command bus answers. The request carries the profile id,
			// the current locking plan id and user login, the unit of work and every modification
			// recorded since the page was created.
			var response = commandBus.Send(new AccessProfileAssignMediaRequest(Entity.Id, currentUserManager.GetCurrentLockingplanId(),
				currentUserManager.GetCurrentUserLogin(), UnitOfWork.UnitOfWork, jobTriggeringHandler.JobModifications)).Result;
			if (response is CommandFailResponse commandFail)
			{
				// Only the message of the failure is kept; SaveChanges catches this exception and
				// turns it into a false result.
				throw new Exception(commandFail.Exception.Message);
			}
		}

		/// <summary>
		/// Saves all changes made to the entity
		/// </summary>
		/// <returns>True if saving was successful</returns>
		private bool SaveChanges()
		{
			try
			{
				// Any exception from EndEdit, including a failed command response, is logged and
				// shown on the info bar, and SaveChanges returns false; on success the info bar is
				// cleared.
				EndEdit();
				InfoBar.ClearInfoBar();

				return true;
			}
			catch (Exception e)
			{
				logger.Error(e, "Couldn't save assigned media");
				InfoBar.SetError(CommonStrings.ErrorSaveEntity);
				return false;
			}
		}
	}
}
