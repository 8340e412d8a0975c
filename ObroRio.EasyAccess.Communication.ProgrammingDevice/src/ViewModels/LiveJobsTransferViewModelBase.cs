/*
 * Base view model for a live transfer of one job to a connected device. Assigning JobTransfer
 * rebuilds the Changes list, wrapping each change with a translation manager. TransferJobs checks
 * the device, shows the target identification and runs the subclass's DoMutation. It then writes
 * the error report, queues LogResult on the UI dispatcher and throws if the result is not Ok. The
 * string and bool properties go through Set so bound views are notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Devices;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels
{
  public abstract class LiveJobsTransferViewModelBase : JobTransferViewModelBase
  {
    // ---------------------------------------------------------------------------
    // Constants
    // ---------------------------------------------------------------------------
    public const int UserInteractionTimeoutInterval = 20000;

    // ---------------------------------------------------------------------------
    // Fields
    // ---------------------------------------------------------------------------
    private readonly IPelriRel pelriRel;
    /// <summary>
    /// Used only to build a translation manager each time JobTransfer changes.
    /// </summary>
    private readonly IChangeHandlerManager changeHandlerManager;
    private string currentDeviceInfo;
    private string currentTargetInfo;
    private string targetMutationText;
    private string timeoutLeftInfo;
    private bool isTargetMutationFinished;
    private bool isMutationFinished;
    private JobTransferViewModelItem jobTransfer;
    private IList<EntityChangeItem> changes;

    // ---------------------------------------------------------------------------
    // Constructor
    // ---------------------------------------------------------------------------
    protected LiveJobsTransferViewModelBase(
      IDeviceManager deviceManager, 
      ILogger logger, 
      IJobManager jobManager, 
      IPelriRel pelriRel, 
      IFormattersManager formattersManager, 
      ICurrentUserManager userManager,
      IUiServicesFacade uiServicesFacade,
      IJobErrorReport jobErrorReport,
      IChangeHandlerManager changeHandlerManager) 
      : base (deviceManager, logger, jobManager, pelriRel, formattersManager, userManager, uiServicesFacade, jobErrorReport)
    {
      this.pelriRel = pelriRel;
      this.changeHandlerManager = changeHandlerManager;
    }

    // ---------------------------------------------------------------------------
    // Properties
    // ---------------------------------------------------------------------------
    public int EntityId { get; protected set; }

    /// <summary>
    /// Gets the job transfer
    /// </summary>
    public JobTransferViewModelItem JobTransfer
    {
      get { return this.jobTransfer; }
      protected set
      {
        // Changes is rebuilt only when Set reports that the value changed.
        if (this.Set(ref this.jobTransfer, value, "JobTransfer"))
        {
          var translationManager = new ChangeTranslationManager(this.changeHandlerManager);

          // A null JobTransfer gives a null Changes list. One translation manager is shared by all
          // items in the list.
          this.Changes = value?.JobTransfer
            .Changes.Select(ch => new EntityChangeItem(ch, translationManager)).ToList();
        }
      }
    }

    /// <summary>
    /// Gets the changes of the job transfer
    /// </summary>
    public IList<EntityChangeItem> Changes
    {
      get { return this.changes; }
      // Private, so only the JobTransfer setter assigns it.
      private set { this.Set(ref this.changes, value, "Changes"); }
    }

    /// <summary>
    /// Gets or sets the Target mutation text
    /// </summary>
    public string ItemMutationText
    {
      get { return targetMutationText; }
      set { Set(() => ItemMutationText, ref targetMutationText, value); }
    }

    /// <summary>
    /// Gets or sets the current Target info
    /// </summary>
    public string CurrentItemInfo
    {
      get { return currentTargetInfo; }
      set { Set(() => CurrentItemInfo, ref currentTargetInfo, value); }
    }

    /// <summary>
    /// Gets or sets the current Device info
    /// </summary> 
    public string CurrentDeviceInfo
    {
      get { return currentDeviceInfo; }
      set { Set(() => CurrentDeviceInfo, ref currentDeviceInfo, value); }
    }

    /// <summary>
    /// Gets or sets the time out info
    /// </summary>
    public string TimeoutLeftInfo
    {
      get { return this.timeoutLeftInfo; }
      set { Set(() => TimeoutLeftInfo, ref timeoutLeftInfo, value); }
    }

    /// <summary>
    /// Gets or sets the IsTargetMutationFinished flag
    /// </summary>
    public bool IsItemMutationFinished
    {
      get { return isTargetMutationFinished; }
      set { Set(() => IsItemMutationFinished, ref isTargetMutationFinished, value); }
    }

    /// <summary>
    /// Gets or sets the IsMutationFinished flag
    /// </summary>
    public bool IsMutationFinished
    {
      get { return isMutationFinished; }
      set { Set(() => IsMutationFinished, ref isMutationFinished, value); }
    }

    // ---------------------------------------------------------------------------
    // Protected Methods / Functions
    // ---------------------------------------------------------------------------
    protected bool CheckConnectedDeviceAndSetInfo()
    {
      // On failure CurrentDeviceInfo is left as it was and a warning is shown.
      if (!this.pelriRel.IsConnectedDevice(this.Device))
      {
        this.InfoBar.SetWarning(DevicesStrings.NoDeviceFound);
        return false;
      }

      this.CurrentDeviceInfo = string.Format(DevicesStrings.DeviceDetailInfo, Device.DeviceName, Device.SerialNumber);

      return true;
    }

    protected override bool TransferCommandCanExecute()
    {
      // Always enabled. Device availability is checked later, inside TransferJobs.
      return true;
    }

    protected override void TransferJobs()
    {
      this.InfoBar.ClearInfoBar();
      // Reset before each run so an earlier failure does not carry over.
      this.BusyService.IsFinishedFailure = false;

      if (!this.CheckConnectedDeviceAndSetInfo())
      {
        // Both the warning from the check and this error go to the info bar. DoMutation is not
        // called.
        this.InfoBar.SetError(DevicesStrings.DeviceDisconnected);
        return;
      }

      // JobTransfer must be set before this point, or this line throws.
      this.CurrentItemInfo = this.JobTransfer.TargetIdentification;

      DeviceResult deviceResult;
      try
      {
        deviceResult = this.DoMutation();
      }
      catch (Exception exc)
      {
        // Any exception from DoMutation is logged and turned into Error, so the report and
        // LogResult still run.
        deviceResult = DeviceResult.Error;
        this.Logger.Error(exc, "Live job failed.");
      }

      // Runs whether the mutation succeeded or failed.
      this.JobErrorReport.WriteToFile();

      // LogResult is only queued, so it may run after this method has returned or thrown.
      this.UiServicesFacade.DispatcherService.BeginInvoke(() =>
      {
        this.LogResult(deviceResult);
      });

      if (deviceResult != DeviceResult.Ok)
      {
        // Non-Ok results, including Error from a caught exception, reach the caller as an
        // exception after logging is queued.
        throw new ApplicationException($"Device result is {deviceResult}");
      }
    }

    protected void SetDevice(IDeviceInfo device)
    {
      // CheckConnectedDeviceAndSetInfo and TransferJobs read the device set here.
      this.Device = device;
    }

    // ---------------------------------------------------------------------------
    // Abstract members
    // ---------------------------------------------------------------------------
    protected abstract void LogResult(DeviceResult deviceResult);
    /// <summary>
    /// Does the actual device work. It may throw, because TransferJobs maps any exception to Error.
    /// </summary>
    protected abstract DeviceResult DoMutation();
  }
}
