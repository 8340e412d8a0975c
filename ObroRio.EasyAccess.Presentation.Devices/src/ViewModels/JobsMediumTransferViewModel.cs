/*
 * Writes pending electronic-component jobs onto a mutation medium through a connected device.
 * Loading reads all mutation media, then blocks in ForceMediumPresence until SearchForMedium finds
 * the medium or the user skips through MediumSyncSkip; the Proceed and Skip commands release that
 * wait through uiResetEvent and uiChoice. It then optionally syncs the medium and builds the
 * unassigned job list with size estimates. TransferJobs searches for the medium again, creates one
 * medium job transfer per assigned job, packs their commands into one DoMediumJob, sends it and
 * marks the transfers Transferred or StoredInJob. mediumEntity, mutationMediumEntities and
 * AvailableSpace are shared by every step, and mutationMediumEntities must be loaded before any
 * search.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Devices;
using ObroRio.EasyAccess.Common.Localization.Presentation.Jobs;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Sep;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.Job.SepCommands;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows.Input;
using System.Xml.Linq;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using System.Transactions;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using System.Text;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels {
	public sealed partial class JobsMediumTransferViewModel : JobListTransferViewModelBase {

		private readonly IJobManager jobManager;
		private readonly IPelriRel pelriRel;
		private readonly IFormattersManager formattersManager;
		private readonly ICurrentUserManager userManager;
		private readonly IJobTransactionScope scope;
		private readonly IMediaManager mediaManager;

		/// <summary>
		/// Blocks ForceMediumPresence until MediumSyncProceed or MediumSyncSkip sets it; uiChoice
		/// carries which of the two was chosen.
		/// </summary>
		private ManualResetEvent uiResetEvent;

		private DispatcherTimer mediumSyncChallengeTimer;

		/// <summary>
		/// Medium the jobs are written to; null means any mutation medium of the plan is accepted,
		/// and SearchForMedium replaces it with the medium it finds.
		/// </summary>
		private MutationMedium mediumEntity;
		/// <summary>
		/// Filled in DoLoadData; SearchForMedium looks up the medium code the device reports in
		/// this list.
		/// </summary>
		private List<MutationMedium> mutationMediumEntities;

		/// <summary>
		/// Backing field of EstimatedJobsSize.
		/// </summary>
		private int usedSpace;
		private string title;
		private long availableSpace;

		private bool uiChoice;

		private bool isTransferFinished;
		private bool showTransferLog;
		private bool showMediumChallenge;

		public JobsMediumTransferViewModel(IDeviceManager deviceManager, ILogger logger, IJobManager jobManager,
			IPelriRel pelriRel, IFormattersManager formattersManager, ICurrentUserManager userManager,
			IUiServicesFacade uiServicesFacade, IJobErrorReport jobErrorReport, IJobTransactionScope scope, IMediaManager mediaManager) : base(deviceManager, logger, jobManager, pelriRel,
			formattersManager, userManager, uiServicesFacade, jobErrorReport) {
			this.jobManager = jobManager;
			this.pelriRel = pelriRel;
			this.userManager = userManager;
			this.formattersManager = formattersManager;
			this.scope = scope;
			this.mediaManager = mediaManager;

			this.CloseCommand = new SafeRelayCommand(this.CloseCommandExecute, this.Logger);

			this.MediumSyncProceed = new SafeRelayCommand(this.MediumSyncProceedExecute, this.Logger);
			this.MediumSyncSkip = new SafeRelayCommand(this.MediumSyncSkipExecute, this.Logger);

			this.uiResetEvent = new ManualResetEvent(false);

			this.mediumSyncChallengeTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 1), IsEnabled = false };
		}

		/// <summary>
		/// PercentageUsage and IsUsageKnown are derived from this value, so their change
		/// notifications are raised here too.
		/// </summary>
		public long AvailableSpace {
			get => this.availableSpace;
			private set {
				this.availableSpace = value;
				this.RaisePropertyChanged(() => this.AvailableSpace);
				this.RaisePropertyChanged(() => this.PercentageUsage);
				this.RaisePropertyChanged(() => this.IsUsageKnown);
			}
		}

		public string Title {
			// Stays empty while no medium is chosen, even if a title string was stored.
			get => this.mediumEntity == null ? string.Empty : this.title;
			private set {
				this.title = value;
				this.RaisePropertyChanged(() => this.Title);
			}
		}

		public int EstimatedJobsSize {
			get => this.usedSpace;
			private set {
				this.usedSpace = value;
				this.RaisePropertyChanged(() => this.EstimatedJobsSize);
				this.RaisePropertyChanged(() => this.PercentageUsage);

			}
		}

		/// <summary>
		/// Returns 0 when the space is unknown, which avoids a division by zero; for example 100
		/// estimated bytes of 400 available gives 25.0.
		/// </summary>
		public double PercentageUsage => this.AvailableSpace == 0 ? 0 : this.EstimatedJobsSize * 100.0 / this.AvailableSpace;

		public bool IsUsageKnown => this.AvailableSpace > 0;

		public bool ShowTransferLog {
			get => this.showTransferLog;
			set => this.Set(() => this.ShowTransferLog, ref this.showTransferLog, value);
		}

		public bool IsTransferFinished {
			get => this.isTransferFinished;
			set => this.Set(() => this.IsTransferFinished, ref this.isTransferFinished, value);
		}

		public bool ShowMediumChallenge {
			get => this.showMediumChallenge;
			set {
				// The challenge text depends on mediumEntity, so it is refreshed each time the
				// challenge is shown or hidden.
				this.Set(() => this.ShowMediumChallenge, ref this.showMediumChallenge, value);
				this.RaisePropertyChanged(() => this.MutationMediumSyncChallengeText);
			}
		}

		public string MutationMediumSyncChallengeText {
			// Uses the generic text naming only the device while no medium is chosen, and the text
			// naming the medium code once one is.
			get => this.mediumEntity == null
				? string.Format(DevicesStrings.AnyMutationMediumSyncChallenge, this.Device.SerialNumber)
				: string.Format(DevicesStrings.MutationMediumSyncChallenge, this.mediumEntity.MediumCode, this.Device.SerialNumber);
		}


		public ICommand CloseCommand { get; private set; }

		public ICommand MediumSyncProceed { get; private set; }

		public ICommand MediumSyncSkip { get; private set; }

		/// <summary>
		/// Optional; when left null, any mutation medium of the current plan is accepted by
		/// SearchForMedium.
		/// </summary>
		public void SetMedium(MutationMedium medium) {
			this.mediumEntity = medium;
		}

		/// <summary>
		/// Must be set before loading, because SearchForMedium sends its message to this device.
		/// </summary>
		public void SetDevice(Data.Model.Devices.Device device) {
			this.Device = device;
		}

		private void MediumSyncProceedExecute() {
			this.mediumSyncChallengeTimer.Stop();
			// uiChoice is written before the event is set, so the waiting loop reads the answer
			// once it wakes.
			this.uiChoice = true;
			this.uiResetEvent.Set();
		}

		private void MediumSyncSkipExecute() {
			this.mediumSyncChallengeTimer.Stop();
			this.uiChoice = false;
			this.uiResetEvent.Set();
		}

		private void CloseCommandExecute() {
			this.SignalResponse();
		}

		protected override bool IsSpaceAvailable() {
			// Stores the sum for display as well as for the check; for example jobs of 200 and 350
			// against 500 available gives 550 and returns false.
			this.EstimatedJobsSize = this.AssignedJobs.Sum(jvm => jvm.EstimatedJobSize);
			return this.AvailableSpace >= this.EstimatedJobsSize;
		}

		protected override void DoLoadData() {
			// Loaded before the search, because SearchForMedium can only accept media found in
			// this list.
			this.mutationMediumEntities = this.mediaManager.GetAllMutationMediaFullDetails().ToList();

			// When the user skips, the dialog-closed message is posted to the dispatcher and
			// loading stops.
			if (!this.ForceMediumPresence()) {
				this.UiServicesFacade.DispatcherService.BeginInvoke(() => {
					this.MessengerInstance.Send(new ModalDialogClosedMessage<JobTransferViewModelBase>(this));
				});
				return;
			}

			// mediumEntity is set by the successful search at this point; the null-conditional
			// only guards the format call.
			this.Title = string.Format(DevicesStrings.MutationMediumTransferDialogTitle, this.mediumEntity?.MediumCode);
			// Started without awaiting, so DoLoadData returns while the sync and list build run.
			this.MediumSyncBeforeReloadGrids();
		}

		/// <summary>
		/// This is async void so that DoLoadData can start it without awaiting. Exceptions, also
		/// those of the sync step, are caught and logged in MediumSyncBeforeReloadGridsAsync.
		/// </summary>
		private async void MediumSyncBeforeReloadGrids() {
			await this.MediumSyncBeforeReloadGridsAsync();
		}

		private async Task MediumSyncBeforeReloadGridsAsync() {
			try {
				// The medium sync runs before the job list is built; exceptions from either step
				// end in the catch below.
				await this.OfferMediumSynchronizationAsync();

				// Only electronic-component transfers are kept, newest Id first, so First() on a
				// group yields its newest transfer.
				List<KeyValuePair<JobTransfer, EntryPoint>> jobs = this.jobManager.GetJobTransfersWithEntrypointInCurrentLockingPlan()
					.Where(jt => jt.Key.JobTypeId == JobType.ElectronicComponent).OrderByDescending(j => j.Key.Id).ToList();

				List<JobTransferViewModelItem> unassigned = new List<JobTransferViewModelItem>();

				foreach (IGrouping<int?, KeyValuePair<JobTransfer, EntryPoint>> group in jobs.GroupBy(j => j.Key.ElectronicComponentId)) {
					// Transfers without a component id are grouped under null and skipped.
					if (group.Key == null) {
						continue;
					}

					List<JobTransfer> jgroup = group.Select(g => g.Key).ToList();

					if (this.RestrictJobTransfer(jgroup)) {
						continue;
					}

					// Counts distinct job numbers among Transferred transfers; for example
					// Transferred entries with job numbers 5, 5, 6 and 7 give 3, which is more
					// than 2.
					int fails = jgroup.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred).GroupBy(j => j.JobNumber).Count();
					JobTransfer jobTransfer = jgroup.First();

					if (fails > 2) {
						// With more than two, the newest Transferred transfer is used and its
						// stored commands are replayed instead of regenerating them.
						jobTransfer = jgroup.First(j => j.JobTransferStatusId == JobTransferStatus.Transferred);
					}

					JobTransferViewModelItem model = new JobTransferViewModelItem(jobTransfer, false)
					{ UseStoredJob = fails > 2, EntryPoint = group.First().Value };

					List<ComponentCommand> commands = null;
					if (model.UseStoredJob) {
						commands = XElement.Parse(model.JobTransfer.StoredCommands).Elements("ComponentCommand")
							.Select(ComponentCommand.DecodeCommand).ToList();
						// Each command adds its BinarySize plus 3, and 16 is added once; commands
						// of size 10 and 20 give 13 + 23 + 7 + 9 = 52.
						model.EstimatedJobSize = commands.Sum(j => j.BinarySize + 3) + 7 + 9;
					} else {
						List<EntityChange> changes = new List<EntityChange>();

						jgroup.ForEach(j => changes.AddRange(j.Changes));
						// Changes of all transfers in the group are merged and deduplicated by
						// EntityChange equality before commands are generated.
						changes = changes.Distinct().ToList();

						commands = this.FilterCommands(this.formattersManager.GetFormatter()
							.GenerateComponentCommands(jobTransfer.ElectronicComponent, changes));

						model.EstimatedJobSize = commands.Sum(j => j.BinarySize + 3) + 7 + 9;
					}

					// A job is listed only if all its commands are medium compatible and its
					// estimate is at most 1000; 1000 passes, 1001 does not.
					if (!commands.Any(c => !c.MediumCompatible) && !(model.EstimatedJobSize > 1000)) {
						unassigned.Add(model);
					}
				}

				// The list is replaced in one assignment, so a failure above leaves the previous
				// list in place.
				this.UnassignedJobs = new BindingList<JobTransferViewModelItem>(unassigned);
			}
			catch (Exception ex) {
				this.Logger.Error(ex, "Couldnt synchronize this Viewmodel {0}", this.ToString());
			}
		}

		protected override void TransferJobs() {
			// Without a connected device the method returns at once, with no log entry and no wait
			// for a response.
			if (!this.pelriRel.IsConnectedDevice(this.Device)) {
				return;
			}

			this.BusyService.ShowCustomContent = true;
			this.ShowTransferLog = true;

			// The medium is searched again at transfer time; when it is missing, the log says so
			// and the dialog finishes as Ok with nothing written.
			if (!this.SearchForMedium()) {
				this.LogTransfer(string.Format(MediaStrings.MediumMutationLogNotFound, this.mediumEntity.MediumCode));
				this.UiServicesFacade.DispatcherService.BeginInvoke(() => { this.IsTransferFinished = true; });
				this.BusyService.IsFinishedOk = true;

				// Each exit path ends the same way: IsTransferFinished is set on the dispatcher,
				// IsFinishedOk is set, then AllowBlockUntilResponse and WaitForResponse run.
				this.AllowBlockUntilResponse();
				this.WaitForResponse();
				return;
			}

			Dictionary<JobTransfer, List<JobTransfer>> ongoingTransfers = this.RegisterComponentJobTransfers();
			// Empty when no assigned job has a component or every job hit a concurrent transfer.
			if (ongoingTransfers.Count == 0) {
				this.UiServicesFacade.DispatcherService.BeginInvoke(() => { this.IsTransferFinished = true; });
				this.BusyService.IsFinishedOk = true;

				this.AllowBlockUntilResponse();
				this.WaitForResponse();
				return;
			}

			// One component scope covers building the message and the status updates after the
			// send.
			using (IJobTransactionScope transactionScope = this.scope.BeginLifetime(TransactionScopeKind.Components)) {

				// May remove skipped transfers from ongoingTransfers, so the status loops below
				// only touch transfers that are in the message.
				DoMediumJob doMediumJob = this.PrepareMutationMediumMessage(ongoingTransfers, transactionScope);

				this.LogTransfer(JobsStrings.JobsTransferComponentsMsgStarted);

				// Blocks on the send; a response of another type becomes null and counts as
				// failure.
				var response = this.pelriRel.SendToDeviceAsync(this.Device, doMediumJob).Result as DoMediumJobResponse;

				bool success = response != null && response.JobResult.Result;
				this.LogTransfer(success ? JobsStrings.JobsTransferComponentsMsgOk : JobsStrings.JobsTransferCommunicationFailed);

				if (success) {
					// Keys are the medium transfers created in RegisterComponentJobTransfers, not
					// the older transfers they were based on.
					ongoingTransfers.ForEach(jt =>
						transactionScope.JobManager.UpdateJobTransferStatusByRef(
							jt.Key, JobTransferStatus.Transferred));
					transactionScope.UnitOfWork.SaveChanges();

					// Records the medium id as modified after the Transferred statuses are saved.
					this.ModifiedEntityList.Add(this.mediumEntity.Id);

				}
				else {

					ongoingTransfers.ForEach(jt =>
						transactionScope.JobManager.UpdateJobTransferStatusByRef(
							jt.Key, JobTransferStatus.StoredInJob));
					transactionScope.UnitOfWork.SaveChanges();

					// The StoredInJob statuses are saved before the throw, so the failure stays recorded
					// even though the dialog takes the exception path.
					throw new Exception("SEP communication error.");
				}
			}

			this.UiServicesFacade.DispatcherService.BeginInvoke(() => { this.IsTransferFinished = true; });
			this.BusyService.IsFinishedOk = true;

			this.AllowBlockUntilResponse();
			this.WaitForResponse();
		}

		private List<ComponentCommand> FilterCommands(IEnumerable<ComponentCommand> commands) {
			// Removes every ReadIdentification command; the other commands keep their order.
			return commands.Where(c => !(c is ReadIdentification)).ToList();
		}

		private Dictionary<JobTransfer, List<JobTransfer>> RegisterComponentJobTransfers() {
			Dictionary<JobTransfer, List<JobTransfer>> jobTransfers = new Dictionary<JobTransfer, List<JobTransfer>>();

			// Assigned jobs without an electronic component are skipped.
			foreach (JobTransferViewModelItem jobVM in this.AssignedJobs.Where(j => j.JobTransfer.ElectronicComponent != null)) {
				// Each job gets its own ambient transaction; Complete is called only after the new
				// transfer is saved, so a job skipped by continue leaves its scope without
				// completing.
				using (TransactionScope transactionScope = new TransactionScope()) {
					using (IJobTransactionScope jobScope = this.scope.BeginLifetime(TransactionScopeKind.Components)) {
						// Transfers in status Transferred, Edited or Available for the component,
						// newest Id first.
						List<JobTransfer> ongoingTransfers =
							jobScope.JobManager.GetJobTransfersForComponent(
								new[] { JobTransferStatus.Transferred, JobTransferStatus.Edited, JobTransferStatus.Available },
									jobVM.JobTransfer.ElectronicComponent.Id).OrderByDescending(jt => jt.Id).ToList();

						// A concurrent transfer adds an error string to the report and the job is
						// left out of the result.
						if (this.CheckOngoingTransfer(ongoingTransfers)) {
							string err = this.ConcurrentTransferOperation(jobVM.TargetIdentification);
							this.JobErrorReport.AddErrorString(err);
							continue;
						}

						List<JobTransfer> older = ongoingTransfers.Where(jt =>
							jt.JobTransferStatusId == JobTransferStatus.Transferred).ToList();

						// Same rule as the job list: more than two distinct Transferred job
						// numbers pick the newest Transferred transfer as base, otherwise the
						// newest of all.
						JobTransfer baseTransfer = older.GroupBy(j => j.JobNumber).Count() > 2
							? older.First()
							: ongoingTransfers.First();

						// Creates the transfer tied to the chosen medium; it becomes the
						// dictionary key.
						JobTransfer mediumjt = jobScope.JobManager.CreateNewJobTransfer(baseTransfer, this.mediumEntity);

						jobScope.UnitOfWork.SaveChanges();
						transactionScope.Complete();
						// The value list is used later to merge changes and to choose between
						// stored and generated commands.
						jobTransfers.Add(mediumjt, ongoingTransfers);
						this.GenerateCmdProgressLog(jobVM);
					}
				}
			}

			return jobTransfers;
		}

		private DoMediumJob PrepareMutationMediumMessage(Dictionary<JobTransfer, List<JobTransfer>> ongoingTransfers, IJobTransactionScope transactionScope) {
			DoMediumJob message = new DoMediumJob(this.userManager.GetCurrentLockingPlanCompanyCode(), this.mediumEntity.MediumCode);

			List<Tuple<ElectronicComponent, IEnumerable<ComponentCommand>, int>> componentCommands =
				new List<Tuple<ElectronicComponent, IEnumerable<ComponentCommand>, int>>();
			List<JobTransfer> skippedTransfers = new List<JobTransfer>();

			foreach (KeyValuePair<JobTransfer, List<JobTransfer>> ongoingTransfer in ongoingTransfers) {
				JobTransfer jt = ongoingTransfer.Key;
				List<JobTransfer> jobTransfers = ongoingTransfer.Value;
				IEnumerable<ComponentCommand> commands;

				// Same more-than-two rule, counted over the component's transfers listed in the
				// value.
				bool useStoredCommands = jobTransfers.Where(j =>
						j.JobTransferStatusId == JobTransferStatus.Transferred).GroupBy(j => j.JobNumber).Count() > 2;

				if (useStoredCommands) {
					// The stored commands are XML, and each ComponentCommand child element is
					// decoded back into a command.
					XElement commandList = XElement.Parse(jt.StoredCommands);

					List<ComponentCommand> storedCommands = new List<ComponentCommand>();
					foreach (XElement el in commandList.Elements("ComponentCommand")) {
						storedCommands.Add(ComponentCommand.DecodeCommand(el));
					}

					commands = storedCommands;
				}
				else {
					// Changes of all listed transfers are merged and deduplicated before commands
					// are generated.
					IEnumerable<EntityChange> changes = jobTransfers.SelectMany(j => j.Changes).Distinct();

					commands = this.FilterCommands(transactionScope.FormattersManager.GetFormatter().GenerateComponentCommands(jt.ElectronicComponent, changes));

					// The generated commands are encoded and wrapped in a CommandList root, then
					// stored on the transfer.
					StringBuilder sb = new StringBuilder("<CommandList>");
					foreach (ComponentCommand command in commands) {
						sb.Append(command.EncodeCommand());
					}

					sb.Append("</CommandList>");

					jt.StoredCommands = sb.ToString();
				}

				// Same size formula as the job list; two commands of size 10 and 20 give 52.
				int size = commands.Sum(j => j.BinarySize + 3) + 7 + 9;

				// Restricted transfers, estimates over 1000 and any command that is not medium
				// compatible all send the transfer to the skipped list.
				if (!this.RestrictJobTransfer(jobTransfers) && size <= 1000) {
					if (!commands.Any(c => !c.MediumCompatible)) {
						componentCommands.Add(Tuple.Create(jt.ElectronicComponent, commands, jt.JobNumber));
						continue;
					}
				}

				skippedTransfers.Add(jt);
			}

			// Transfers left out of the message are marked as failed and are not marked Ok later.
			foreach (JobTransfer skipped in skippedTransfers) {
				// Skipped transfers are set to StoredInJob here and removed, so the Transferred
				// update after a successful send never reaches them.
				transactionScope.JobManager.UpdateJobTransferStatusByRef(skipped, JobTransferStatus.StoredInJob);
				ongoingTransfers.Remove(skipped);
			}

			// The SearchMedium command precedes the medium commands of all included components.
			message.AddSepCommand(new SearchMedium(false, true));
			message.AddMediumCommands(this.formattersManager.GetFormatter().GenerateComponentCommandsForMutationMedium(componentCommands));
			return message;
		}

		/// <summary>
		/// Looks for a mutation medium of the current plan on the device: the one chosen before,
		/// or, while none is chosen, any of the plan's mutation media. The medium found becomes the
		/// one the jobs are written to; its chip memory less the 112 bytes the medium keeps for
		/// itself is the space the jobs may take.
		/// </summary>
		private bool SearchForMedium() {
			int companyCode = this.userManager.GetCurrentLockingPlanCompanyCode();
			// Medium code 0 is sent while no medium is chosen.
			DoMediumJob message = new DoMediumJob(companyCode, this.mediumEntity?.MediumCode ?? 0);
			message.AddSepCommand(new SearchMedium(false, true));

			DoMediumJobResponse response = this.pelriRel.SendToDeviceAsync(this.Device, message).Result as DoMediumJobResponse;
			SearchMediumResponse searchResult = response?.JobResult?.CommandResults
				.FirstOrDefault(cr => cr is SearchMediumResponse) as SearchMediumResponse;
			// No response, no job result or no search result in it all count as not found.
			if (searchResult == null) {
				return false;
			}

			searchResult.Parse();
			// A medium of another company code is rejected without a lookup.
			MutationMedium found = searchResult.CompanyCode == companyCode
				? this.mutationMediumEntities.FirstOrDefault(m => m.MediumCode == searchResult.MediumCode)
				: null;
			// A medium other than the one already chosen counts as not found.
			if (found == null || (this.mediumEntity != null && found.Id != this.mediumEntity.Id)) {
				return false;
			}

			this.mediumEntity = found;
			// For example a chip memory of 2048 gives 1936; without an Article the space is 0, so
			// IsUsageKnown is false.
			this.AvailableSpace = found.Article == null ? 0 : found.Article.ChipMemorySize - 112;
			return true;
		}

		private bool ForceMediumPresence() {
			this.BusyService.SetCustomHeader(DevicesStrings.SearchingHeader);

			// Loops until a medium is found or the user skips; each Proceed triggers another
			// search.
			while (!this.SearchForMedium()) {
				this.BusyService.ShowCustomContent = true;
				this.ShowMediumChallenge = true;

				this.BusyService.SetCustomHeader(string.Empty);

				// The event is reset before waiting so an earlier Set cannot release this wait,
				// and uiChoice starts as skip.
				this.uiChoice = false;
				this.uiResetEvent.Reset();
				// Blocks the calling thread until MediumSyncProceed or MediumSyncSkip runs.
				this.uiResetEvent.WaitOne();

				this.BusyService.ShowCustomContent = false;

				// Skip ends the loop and returns false.
				if (!this.uiChoice) {
					return this.uiChoice;
				}

				this.BusyService.SetCustomHeader(DevicesStrings.SearchingHeader);
			}

			this.BusyService.SetCustomHeader(string.Empty);
			this.BusyService.ShowCustomContent = false;
			this.ShowMediumChallenge = false;
			return true;
		}

		private async Task OfferMediumSynchronizationAsync() {
			// Syncs only when the medium has active job transfers; mediumEntity is non-null here
			// because loading only continues after a successful search.
			if (this.jobManager.GetActiveJobTransfersForMutationMedium(this.mediumEntity.Id).Any()) {
				this.BusyService.ShowCustomContent = true;
				this.BusyService.SetCustomHeader(DevicesStrings.SearchingHeader);

				bool result = await this.pelriRel.SyncMutationMedium(this.Device, this.mediumEntity);
				if (!result) {
					// A failed sync is shown in the info bar, and the job list is still built.
					this.InfoBar.SetError(DevicesStrings.MediumInitializationError);
				}

				this.BusyService.SetCustomHeader(string.Empty);
			}
		}

		private void GenerateCmdProgressLog(JobTransferViewModelItem job) {
			// Adds one line naming the target of the job whose commands were generated.
			this.TransferLog += string.Format(JobsStrings.JobsTransferGenerateCmd, job.TargetIdentification) +
			                    Environment.NewLine;
		}

		private void LogTransfer(string msg) {
			this.TransferLog += msg + Environment.NewLine;
		}
	}
}
