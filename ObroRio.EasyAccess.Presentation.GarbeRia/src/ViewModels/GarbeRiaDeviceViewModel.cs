/*
 * Wraps one GarbeRia device entity as a grid row. Most editable properties write straight into
 * Entity, call Validate and raise change notifications, while values read back from the device
 * (software version, gateway, subnet mask) replace the stored ones once set. The constructor
 * registers for online, synchronizing and synchronization-time messages, and each handler ignores
 * messages whose Id is not this row's Id. OnSetEntity takes a snapshot of the address and port,
 * which DeviceNeedsReload compares against later, and seeds the online state from the device
 * manager pool. SynchronizeDeviceChanges reloads the device manager, connects, sends jobs and
 * disconnects, reporting any failure through SynchronizationSummary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.GarbeRia;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
	/// <summary>
	/// Row view model for one GarbeRia device; edits go straight to Entity, and online, sync and
	/// time state arrive through GarbeRia messages filtered by Id.
	/// </summary>
	public abstract class GarbeRiaDeviceViewModel< TDevice > : EditableEntityViewModel<TDevice>, IEntityViewModelWithDetails<TDevice>
		where TDevice : GarbeRiaDevice
	{
		/// <summary>
		/// Collects job modifications for this device; HasJobChanges is true as soon as its
		/// JobModifications count is above zero.
		/// </summary>
		private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();
		/// <summary>
		/// Maps a view-model property name to its model path under Address, such as Room to the
		/// Address prefix plus Name. It is filled in the constructor and searched by value in
		/// GetViewModelPropertyForModelProperty, so validation errors on Address members land on
		/// the matching grid column.
		/// </summary>
		private readonly IDictionary<string, string> viewModelToModelPropertyNamesMap = new Dictionary<string, string>();

		private readonly ISeaNetManager garbeRiaManager;
		private readonly IJobManager jobManager;
		private readonly ISeaNetMessenger garbeRiaMessenger;
		private readonly ISeaNetDeviceManagerPool garbeRiaDeviceManagerPool;

		private bool isAvailable;
		private bool isOnline;
		private bool isSynchronizing;
		/// <summary>
		/// Values read back from the device; while unset they fall back to the Entity values in the
		/// getters below.
		/// </summary>
		private string readSoftwareVersion;
		private string readDefaultGateway;
		private string readSubnetMask;
		private string synchronizationSummary;
		private DateTime? lastSynchronization;
		/// <summary>
		/// Snapshot taken in OnSetEntity and compared with the live Entity by DeviceNeedsReload.
		/// </summary>
		private string originalAddress;
		private int originalPort;
		private int originalFuncionalStatus;

		protected abstract ModifiedEntityType ModifiedEntityType { get; }

		protected abstract void LoadDataAsync(Action doneCallback);

		public abstract void ResetEntity(int id);

		internal abstract Task CheckConnection();


		protected ISeaNetDeviceManagerPool GarbeRiaDeviceManagerPool => garbeRiaDeviceManagerPool;

		protected IJobManager JobManager => jobManager;

		protected JobTriggeringHandler JobTriggeringHandler => jobTriggeringHandler;


		// return hardcoded value, this is used as primary key in DataService
		public string ArticleDetail => "U58";

		public string ArticleNumber => Entity.ArticleNumber ?? string.Empty;

		public int Code => Entity.Code;

		public int Number =>Entity.Code;

		public string Name
		{
			get => Entity.Name ?? string.Empty;

			set
			{
				Entity.Name = value;
				Validate(); 
				RaisePropertyChanged(() => Name);
			}
		}

		public string ConnectionType => garbeRiaManager.GetIpAddressConnectionTypesIdsAndNames().GetLocalization((int)Entity.IpAddress.PcInterface, ObroRio.EasyAccess.Common.Localization.Model.IpAddress.PcInterface.EnumValues.ResourceManager, string.Empty);

		public string Ip
		{
			get => Entity.IpAddress.Ip ?? string.Empty;

			set
			{
				Entity.IpAddress.Ip = value;
				Validate();
				RaisePropertyChanged(() => Ip);
			}
		}

		public int Port
		{
			get => Entity.IpAddress.Port;

			set
			{
				Entity.IpAddress.Port = value; 
				Validate();
				RaisePropertyChanged(() => Port);
			}
		}

		public string DefaultGateway
		{
			// An empty or null read-back value falls back to the stored gateway. SoftwareVersion
			// checks only for null, so an empty read version shows as empty instead of falling
			// back.
			get => string.IsNullOrEmpty(readDefaultGateway) ? Entity.IpAddress.DefaultGateway ?? string.Empty : readDefaultGateway;

			// Changes only the read-back field, never Entity, and does not call Validate.
			protected set
			{
				readDefaultGateway = value;
				RaisePropertyChanged(() => DefaultGateway);
			}
		}

		public string SubnetMask
		{
			get => string.IsNullOrEmpty(readSubnetMask) ? Entity.IpAddress.SubnetMask ?? string.Empty : readSubnetMask;

			protected set
			{
				readSubnetMask = value;
				RaisePropertyChanged(() => SubnetMask);
			}
		}

		public string Room
		{
			get => Entity.Address.Name ?? string.Empty;
			
			set
			{
				Entity.Address.Name = value;
				Validate();
				RaisePropertyChanged(() => Room);
			}
		}

		public string City
		{
			get => Entity.Address.City ?? string.Empty;

			set
			{
				Entity.Address.City = value;
				Validate();
				RaisePropertyChanged(() => City);
			}
		}

		public string Zip
		{
			get => Entity.Address.Zip ?? string.Empty;

			set
			{
				Entity.Address.Zip = value;
				Validate();
				RaisePropertyChanged(() => Zip);
			}
		}

		public string Street
		{
			get => Entity.Address.Street ?? string.Empty;

			set
			{
				Entity.Address.Street = value;
				Validate();
				RaisePropertyChanged(() => Street);
			}
		}

		public string Note
		{
			get => Entity.Note ?? string.Empty;

			set
			{
				Entity.Note = value;
				Validate();
				RaisePropertyChanged(() => Note);
			}
		}

		public string SoftwareVersion
		{
			get => readSoftwareVersion == null ? Entity.SoftwareVersion ?? string.Empty : readSoftwareVersion;

			protected set
			{
				readSoftwareVersion = value;
				RaisePropertyChanged(() => SoftwareVersion);
			}
		}

		public int FunctionalStatusId
		{
			get => Entity.FunctionalStatusId;

			set
			{
				Entity.FunctionalStatusId = value;
				// FunctionalStatus is derived from the same id, so both notifications are raised.
				RaisePropertyChanged(() => FunctionalStatusId);
				RaisePropertyChanged(() => FunctionalStatus);
			}
		}

		public bool IsActive
		{
			// Any status other than Recorded counts as active. Setting true always stores
			// Programmed, and setting false stores Recorded, going through FunctionalStatusId so
			// its notifications fire as well.
			get => FunctionalStatusId != SeaNetFunctionalStatus.Recorded;

			set
			{
				FunctionalStatusId = value ? SeaNetFunctionalStatus.Programmed : SeaNetFunctionalStatus.Recorded;
				RaisePropertyChanged(() => IsActive);
			}
		}

		public string FunctionalStatus => Entity.FunctionalStatusId != SeaNetFunctionalStatus.Recorded ? GarbeRiaDeviceStrings.ActiveCaption : GarbeRiaDeviceStrings.InactiveCaption;

		public DateTime? LastSynchronization
		{
			get => lastSynchronization;

			protected set
			{
				lastSynchronization = value;
				RaisePropertyChanged(() => LastSynchronization);
			}
		}

		public bool IsAvailable
		{
			get => isAvailable;

			set
			{
				// Online messages set this to true but never back to false;
				// SynchronizeDeviceChanges skips devices where it is false.
				isAvailable = value;
				
				RaisePropertyChanged(() => IsAvailable);
			}
		}

		public bool IsOnline
		{
			get => isOnline;

			protected set
			{
				isOnline = value;
				RaisePropertyChanged(() => IsOnline);
			}
		}

		public bool IsSynchronizing
		{
			get => isSynchronizing;

			protected set
			{
				isSynchronizing = value;
				RaisePropertyChanged(() => IsSynchronizing);
			}
		}

		/// <summary>
		/// Set by ExpandDetails and CollapseDetails; RefreshExpandedDetails refuses to load while
		/// it is false.
		/// </summary>
		public bool IsExpanded { get; private set; }

		public string SynchronizationSummary
		{
			get => synchronizationSummary;

			protected set
			{
				synchronizationSummary = value;
				RaisePropertyChanged(() => SynchronizationSummary);
			}
		}


		internal bool HasJobChanges => jobTriggeringHandler.JobModifications.Count > 0;

		internal bool NeedsSynchronization { get; set; }

		/// <summary>
		/// True once the IP or port differs from the OnSetEntity snapshot; for example, a port
		/// edited from 4000 to 4001 makes it true.
		/// </summary>
		internal bool DeviceNeedsReload => (originalAddress != Entity.IpAddress.Ip) || (originalPort != Entity.IpAddress.Port);

		internal bool GridNeedsRefresh { get; set; }


		protected GarbeRiaDeviceViewModel(IEntityManipulator<TDevice, int> manipulator,
			ISeaNetMessenger garbeRiaMessenger,
			ISeaNetDeviceManagerPool garbeRiaDeviceManagerPool,
			ISeaNetManager garbeRiaManager,
			IJobManager jobManager,
			IUnitOfWorkService unitOfWork,
			IUiServicesFacade uiServicesFacade,
			ViewModelParameters viewModelParameters = null)
			: base(manipulator, unitOfWork, uiServicesFacade, viewModelParameters)
		{
			this.garbeRiaMessenger = garbeRiaMessenger;
			this.garbeRiaDeviceManagerPool = garbeRiaDeviceManagerPool;
			this.garbeRiaManager = garbeRiaManager;
			this.jobManager = jobManager;

			// Fills the validation name map before any message can arrive.
			InitializePropertyMapperForValidation();

			// register for specific GarbeRiaMessages of this device instance 
			this.garbeRiaMessenger.RegisterMessageType<SeaNetDeviceOnlineMessage<TDevice>>(this, OnlineMessageReceived);
			// Each handler compares the message Id with this row's Id, so messages about other
			// devices are ignored.
			this.garbeRiaMessenger.RegisterMessageType<SeaNetDeviceSynchronizingMessage<TDevice>>(this, SynchronizingMessageReceived);
			this.garbeRiaMessenger.RegisterMessageType<SeaNetDeviceSynchronizationTimeMessage<TDevice>>(this, LastSynchronizationTimeMessageReceived);
		}

		protected override void OnSetEntity(TDevice newEntity)
		{
			base.OnSetEntity(newEntity);

			// keep the info about the current values so we can preserve if validation fails during saving
			lastSynchronization = newEntity.LastSynchronized;
			originalAddress = newEntity.IpAddress.Ip;
			originalPort = newEntity.IpAddress.Port;
			originalFuncionalStatus = newEntity.FunctionalStatusId;
			
			// we are not setting this in other properties since this will be called just when the new value is assigned in the grid
			if (FunctionalStatusId != SeaNetFunctionalStatus.Programmed)
			{
				return;
			}

			// we need this for the flags in grid because we want to know if the device needs to be synchronized
			var deviceManager = garbeRiaDeviceManagerPool.GetDeviceManager(newEntity.Id);
			// No manager exists in the pool for this Id, so the flags are left unchanged.
			if (deviceManager == null)
			{
				return;
			}

			IsOnline = deviceManager.IsOnline;
			IsSynchronizing = deviceManager.IsSynchronizing;
		}


		public void RefreshExpandedDetails(Action doneCallback)
		{
			if (!IsExpanded)
			{
				ExpandHelper.RefuseExpandAction(null, doneCallback);
				return;
			}

			LoadDataAsync(doneCallback);
		}
		
		public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
		{
			// While busy the expand is refused. args may be null when this is called from code
			// instead of a grid event.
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

			// IsBusy is cleared and IsExpanded is set as soon as LoadDataAsync returns, without
			// waiting for doneCallback.
			LoadDataAsync(doneCallback);
			IsBusy = false;
			IsExpanded = true;
		}

		public void CollapseDetails(RowAllowEventArgs args)
		{
			if (IsBusy)
			{
				ExpandHelper.RefuseExpandAction(args);
				return;
			}

			// Unlike ExpandDetails, args must be non-null here.
			IsExpanded = false;
			args.Allow = true;
			args.Handled = true;
		}


		private void OnlineMessageReceived(SeaNetDeviceOnlineMessage<TDevice> message)
		{
			if (message.Id != Id)
			{
				return;
			}

			IsOnline = message.IsOnline;

			// A false IsOnline leaves IsAvailable as it was.
			if (message.IsOnline)
			{
				IsAvailable = true;
			}
		}

		private void SynchronizingMessageReceived(SeaNetDeviceSynchronizingMessage<TDevice> message)
		{
			if (message.Id != Id)
			{
				return;
			}

			IsSynchronizing = message.IsSynchronizing;
		}

		private void LastSynchronizationTimeMessageReceived(SeaNetDeviceSynchronizationTimeMessage<TDevice> message)
		{
			if (message.Id != Id)
			{
				return;
			}

			LastSynchronization = message.LastSynchronization;
		}

		protected override string GetViewModelPropertyForModelProperty(string modelProperty)
		{
			// Reverse lookup by value; for example, the Address prefix plus Street yields Street.
			// With no match, the base mapping is used.
			var viewModelProperty = viewModelToModelPropertyNamesMap
				.Where(kvp => kvp.Value == modelProperty)
				.Select(kvp => kvp.Key)
				.FirstOrDefault();

			return string.IsNullOrWhiteSpace(viewModelProperty) ? base.GetViewModelPropertyForModelProperty(modelProperty) : viewModelProperty;
		}

		private void InitializePropertyMapperForValidation()
		{
			// Dictionary.Add throws on duplicate keys, so clearing lets this method run more than
			// once.
			viewModelToModelPropertyNamesMap.Clear();

			// The prefix is the Address property name followed by a dot, joined to each member
			// name below.
			var addressPrefix = GetPropertyName(() => Entity.Address) + ".";

			viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Room), addressPrefix + GetPropertyName(() => Entity.Address.Name));
			viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Street), addressPrefix + GetPropertyName(() => Entity.Address.Street));
			viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Zip), addressPrefix + GetPropertyName(() => Entity.Address.Zip));
			viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => City), addressPrefix + GetPropertyName(() => Entity.Address.City));
		}


		protected async Task<bool> ReloadDeviceAsync()
		{
			// Runs on a thread-pool thread, so SynchronizationSummary may be set off the calling
			// thread.
			return await Task.Run(() =>
			{
				var deviceManager = GarbeRiaDeviceManagerPool.GetDeviceManager(Id);
				// A device that is already synchronizing is treated the same as one missing from
				// the pool.
				if ((deviceManager == null) || deviceManager.IsSynchronizing)
				{
					SynchronizationSummary = GarbeRiaDeviceStrings.DeviceNotAvailable;
					return false;
				}

				try
				{
					// Any exception from Reload becomes a false result with its own summary text.
					deviceManager.Reload();
				}
				catch (Exception)
				{
					SynchronizationSummary = "Reload failed";
					return false;
				}
				
				return true;
			});
		}

		/// <summary>
		/// Returns true when the jobs were sent, false on any failure, and null when the device was
		/// skipped.
		/// </summary>
		public async Task<bool?> SynchronizeDeviceChanges()
		{
			SynchronizationSummary = string.Empty;

			var success = await ReloadDeviceAsync();
			if (!success)
			{
				// Replaces whatever summary ReloadDeviceAsync set with DeviceNotAvailable.
				SynchronizationSummary = GarbeRiaDeviceStrings.DeviceNotAvailable;
				return false;
			}

			// The manager is fetched again after the reload instead of reusing the one from
			// ReloadDeviceAsync.
			var deviceManager = GarbeRiaDeviceManagerPool.GetDeviceManager(Id);
			// Returns null with nothing sent and no disconnect when the device is already online
			// or has never been marked available.
			if (deviceManager.IsOnline || !IsAvailable)
			{
				return null;
			}
			
			var connected = await deviceManager.TryConnect();
			bool toReturn;

			if (connected)
			{
				try
				{
					toReturn = await deviceManager.SendDeviceJobs();
				}
				catch
				{
					// Any exception from SendDeviceJobs counts as an unsuccessful synchronization.
					toReturn = false;
				}

				if (!toReturn)
				{
					SynchronizationSummary = GarbeRiaDeviceStrings.UnsuccessfulSynchronization;
				}
				else
				{
					// Only a successful send clears NeedsSynchronization.
					NeedsSynchronization = false;
				}
			}
			else
			{
				toReturn = false;
				SynchronizationSummary = GarbeRiaDeviceStrings.DeviceNotAvailable;
			}

			// Runs whether or not the connection succeeded.
			await deviceManager.TryDisconnect();

			return toReturn;
		}
	}
}
