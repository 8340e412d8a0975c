/*
 * Abstract view model for editing several electronic media at once. Each toggle property adds a
 * group of fields to the shared mass edit or takes it out again. The value properties read and
 * write through the base class's GetMassEditValue and SetMassEditValue, keyed by a lambda that
 * selects a field of IMediumItemViewModel. LoadData runs the subclass's ExecuteLoadData
 * asynchronously, then fills the depot list and moves the preselected media into editing. On
 * close, it sends a message listing the IDs of the items being edited.
 */
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Media.Messages;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System;
using System.Collections.ObjectModel;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using GalaSoft.MvvmLight.Messaging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
	public abstract class ElectronicMediumMassEditViewModel<TMediumViewModel> : BaseMediaMassEditViewModel<TMediumViewModel>, IElectronicMediumMassEditViewModel
		where TMediumViewModel : IMediumItemViewModel
	{
		/// <summary>
		/// Used by InitDepotList to fetch the depots offered in DepotList.
		/// </summary>
		private readonly IMediaManager mediaManager;

		protected ElectronicMediumMassEditViewModel(ICurrentUserManager currentUserManager,
		                                            IMediaManager mediaManager,
		                                            ICommandBus commandBus,
		                                            IUiServicesFacade uiServicesFacade,
		                                            IInfoBarService infoBarService,
		                                            IMessenger messenger,
													IPreventExitService preventExitService)
			: base(currentUserManager, commandBus, uiServicesFacade, infoBarService, messenger, preventExitService)
		{
			this.mediaManager = mediaManager;
		}

		#region Time

		private bool startDateMassEdit;

		public bool StartDateMassEdit
		{
			get
			{
				return startDateMassEdit;
			}
			set
			{
				startDateMassEdit = value;
				RaisePropertyChanged(() => StartDateMassEdit);
				
				// Turning the toggle off drops both StartDate and StartDateActive from the mass
				// edit, then notifies both so bound controls show the cleared values.
				if (!value)
				{
					RemoveMassEditValue<DateTime?>(m => ((IMediumItemViewModel)m).StartDate, true);

					RemoveMassEditValue<bool?>(m => ((IMediumItemViewModel)m).StartDateActive, true);

					RaisePropertyChanged(() => StartDate);
					RaisePropertyChanged(() => StartDateActive);
				}
				else
				{
					// Turning it on seeds StartDateActive with false, so the group starts with an
					// explicit value instead of an unset one.
					SetMassEditValue(m => ((IMediumItemViewModel)m).StartDateActive, false);
					RaisePropertyChanged(() => StartDateActive);
				}
			}
		}

		public DateTime? StartDate
		{
			get
			{
				return (DateTime?)GetMassEditValue(m => ((IMediumItemViewModel)m).StartDate);
			}
			set
			{
				SetMassEditValue(m => ((IMediumItemViewModel)m).StartDate, value);
			}
		}

		public bool? StartDateActive
		{
			get
			{
				return (bool?)GetMassEditValue(m => ((IMediumItemViewModel)m).StartDateActive);
			}
			set
			{
				SetMassEditValue(m => ((IMediumItemViewModel)m).StartDateActive, value);
			}
		}

		private bool endDateMassEdit;

		public bool EndDateMassEdit
		{
			get
			{
				return endDateMassEdit;
			}
			set
			{
				endDateMassEdit = value;
				RaisePropertyChanged(() => EndDateMassEdit);

				// Same pattern as StartDateMassEdit: off removes EndDate and EndDateActive, on
				// seeds EndDateActive with false.
				if (!value)
				{
					RemoveMassEditValue<DateTime?>(m => ((IMediumItemViewModel)m).EndDate, true);
					
					RemoveMassEditValue<bool?>(m => ((IMediumItemViewModel)m).EndDateActive, true);
					
					RaisePropertyChanged(() => EndDate);
					RaisePropertyChanged(() => EndDateActive);
				}
				else
				{
					SetMassEditValue(m => ((IMediumItemViewModel)m).EndDateActive, false);
					RaisePropertyChanged(() => EndDateActive);
				}
			}
		}

		public DateTime? EndDate
		{
			get
			{
				return (DateTime?)GetMassEditValue(m => ((IMediumItemViewModel)m).EndDate);
			}
			set
			{
				SetMassEditValue(m => ((IMediumItemViewModel)m).EndDate, value);
			}
		}

		public bool? EndDateActive
		{
			get
			{
				return (bool?)GetMassEditValue(m => ((IMediumItemViewModel)m).EndDateActive);
			}
			set
			{
				SetMassEditValue(m => ((IMediumItemViewModel)m).EndDateActive, value);
			}
		}

		#endregion Time




		#region CollectEvents

		private bool collectEventsMassEditEnabled;

		public bool CollectEventsMassEditEnabled
		{
			get
			{
				return collectEventsMassEditEnabled;
			}
			set
			{
				this.collectEventsMassEditEnabled = value;
				RaisePropertyChanged(() => CollectEventsMassEditEnabled);

				// Off removes DoesCollectEvents from the mass edit, and on seeds it with false;
				// either way CollectEvents is re-read by the view.
				if (!value)
				{
					RemoveMassEditValue<bool>(m => ((IMediumItemViewModel)m).DoesCollectEvents, true);
					RaisePropertyChanged(() => CollectEvents);
				}
				else
				{
					SetMassEditValue(m => ((IMediumItemViewModel)m).DoesCollectEvents, false);
					RaisePropertyChanged(() => CollectEvents);
				}

			}
		}

		public bool? CollectEvents
		{
			get
			{
				return (bool?)GetMassEditValue(m => ((IMediumItemViewModel)m).DoesCollectEvents);
			}
			set
			{
				// A null from the binding is ignored, so the stored mass edit value for
				// DoesCollectEvents is only ever set to true or false.
				if (!value.HasValue)
				{
					return;
				}

				SetMassEditValue(m => ((IMediumItemViewModel)m).DoesCollectEvents, value.Value);
			}
		}

		#endregion CollectEvents

		#region AddToDepot
		

		public bool AddToDepot
		{
			get
			{
				// True only when the mass edit status equals MediaManagementStatus.Depot; an unset
				// value casts to null and compares unequal, giving false.
				if ((int?)GetMassEditValue(m => ((IMediumItemViewModel)m).ManagementStatusId) == MediaManagementStatus.Depot)
					return true;

				return false;
			}
			set
			{
				if (value)
				{
					// Choosing depot status clears DepotId and DepotPlace through their setters,
					// so a depot and place must be picked again.
					SetMassEditValue(m => ((IMediumItemViewModel)m).ManagementStatusId, MediaManagementStatus.Depot);
					DepotId = null;
					DepotPlace = null;
				}
				else
				{
					// Turning depot off removes the status together with every depot and person
					// field, including the Old* ones.
					RemoveMassEditValue<int>(m => ((IMediumItemViewModel)m).ManagementStatusId, true);


					RemoveMassEditValue<int?>(m => ((IMediumItemViewModel)m).DepotId, true);


					RemoveMassEditValue<int?>(m => ((IMediumItemViewModel)m).OldDepotId, true);


					RemoveMassEditValue<string>(m => ((IMediumItemViewModel)m).DepotPlace, true);


					RemoveMassEditValue<string>(m => ((IMediumItemViewModel)m).OldDepotPlace, true);


					RemoveMassEditValue<int?>(m => ((IMediumItemViewModel)m).PersonId, true);


					RemoveMassEditValue<int?>(m => ((IMediumItemViewModel)m).OldPersonId, true);
				}

				// Raised after both branches, because both change the depot fields shown in the
				// view.
				RaisePropertyChanged(() => AddToDepot);
				RaisePropertyChanged(() => DepotId);
				RaisePropertyChanged(() => DepotPlace);
			}
		}

		private ObservableCollection<DepotItem> depotList;

		public ObservableCollection<DepotItem> DepotList
		{
			get
			{
				// Created on first access and then kept, so bindings see later Clear and Add calls
				// on the same instance.
				return depotList ?? (depotList = new ObservableCollection<DepotItem>());
			}
		}

		public int? DepotId
		{
			get
			{
				return (int?)GetMassEditValue(m => ((IMediumItemViewModel)m).DepotId);
			}
			set
			{
				SetMassEditValue(m => ((IMediumItemViewModel)m).DepotId, value);
			}
		}

		public string DepotPlace
		{
			get
			{
				return (string)GetMassEditValue(m => ((IMediumItemViewModel)m).DepotPlace);
			}
			set
			{
				SetMassEditValue(m => ((IMediumItemViewModel)m).DepotPlace, value);
			}
		}

		private DepotItem currentDepot;

		public DepotItem CurrentDepot
		{
			get { return currentDepot; }
			set
			{
				currentDepot = value;
				// Writes the selected depot's Id into the mass edit, or null when the selection is
				// cleared; no change notification is raised for CurrentDepot itself.
				DepotId = currentDepot == null ? null : (int?)currentDepot.Id;
			}
		}

		

		#endregion AddToDepot



		/// <summary>
		/// Supplied by subclasses as the asynchronous work of LoadData; its results must be in
		/// place before MoveToEdit runs in the continuation.
		/// </summary>
		protected abstract void ExecuteLoadData();

		private IEnumerable<int> preselectedMediaIds;

		public void LoadData(IEnumerable<IStandardUseElectronicMedium> preselectedMedia)
		{
			// Select is deferred, so these IDs are computed from preselectedMedia only when
			// MoveToEdit enumerates them.
			this.preselectedMediaIds = preselectedMedia.Select(m => m.Id); //If MassEdit is called for extendable MediumViewmodels GenTypes are incompatible

			// Stays true until either the continuation or the error handler resets it.
			IsBusy = true;

			UiServicesFacade.DispatcherService.RunAsyncAndContinue(
				ExecuteLoadData,
				() =>
				{
					// The depot list is built and items are moved into editing only after
					// ExecuteLoadData succeeds; on error only IsBusy is reset.
					InitDepotList();
					MoveToEdit(preselectedMediaIds);
					IsBusy = false;
				},
				e => { IsBusy = false; },
				null);
		}

		private void InitDepotList()
		{

			IEnumerable<MediaDepot> depots = mediaManager.GetAllMediaDepot(false);

			// Cleared before refilling so repeated loads do not duplicate entries; depots are
			// added sorted by Name.
			DepotList.Clear();

			foreach (MediaDepot d in depots.OrderBy(a => a.Name))
			{
				DepotList.Add(new DepotItem(d));
			}
		}

		protected override void SendCloseMessage(IEnumerable<int> updatedMediaIds)
		{
			// ToList takes a snapshot of the IDs in ItemsToEdit at send time and wraps them in a
			// ModalDialogClosedMessage for listeners.
			MessengerInstance.Send(new ModalDialogClosedMessage<MediaMassEditCloseMessage>(new MediaMassEditCloseMessage(ItemsToEdit.Select(item => item.Id).ToList())));
		}
	}
}
