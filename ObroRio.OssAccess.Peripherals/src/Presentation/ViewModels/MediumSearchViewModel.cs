using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Peripherals.Domain.Devices.Models;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;

namespace ObroRio.OssAccess.Peripherals.Presentation.ViewModels;

/// <summary>
/// The medium search and the LEGIC launch of the peripheral (MediumSearchView,
/// LaunchIndicationView): each runs its workflow while its dialog shows. A found medium becomes
/// the startup medium of the peripheral controller; a launch is reported to the views.
/// </summary>
public class MediumSearchViewModel : ViewModel, IViewDispose
{
    private readonly IPeripheralController peripheralController;
    private readonly IPeripheralService peripheralService;
    private readonly ISettingsService settingsService;
    private readonly IProjectService projectService;
    private readonly IModalService modalService;
    private readonly IEventAggregator eventAggregator;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly ILogger<MediumSearchViewModel> logger;

    public MediumSearchViewModel(
        IPeripheralController peripheralController,
        IPeripheralService peripheralService,
        ISettingsService settingsService,
        IProjectService projectService,
        IModalService modalService,
        IEventAggregator eventAggregator,
        IStringLocalizer<CommonStrings> localizer,
        ILogger<MediumSearchViewModel> logger)
    {
        this.peripheralController = peripheralController;
        this.peripheralService = peripheralService;
        this.settingsService = settingsService;
        this.projectService = projectService;
        this.modalService = modalService;
        this.eventAggregator = eventAggregator;
        this.localizer = localizer;
        this.logger = logger;

        // Both run only while the peripheral is connected.
        IsEnabled = peripheralController.IsInState(PeripheralState.Peripheral);
        MediumSearchCommand = new DelegateCommand(async () => await RunAsync(SearchMediumAsync), () => IsEnabled).ObservesProperty(() => IsEnabled);
        LaunchIndicationCommand = new DelegateCommand(async () => await RunAsync(LaunchAsync), () => IsEnabled).ObservesProperty(() => IsEnabled);
        eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(PeripheralStateChanged, ThreadOption.UIThread);
    }

    public DelegateCommand MediumSearchCommand { get; }

    public DelegateCommand LaunchIndicationCommand { get; }

    public bool IsEnabled { get => GetValue<bool>(); private set => SetValue(value); }

    public void OnViewDispose()
    {
        Dispose();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(PeripheralStateChanged);
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// A medium that the reader knows is registered (one of its stamps, chosen by the user when it
    /// has several); a medium the reader has no launch data for is launched first. A failed
    /// search can be retried.
    /// </summary>
    private async Task SearchMediumAsync()
    {
        using var workflow = new MediumSearchWorkflow(peripheralController, peripheralService, localizer, settingsService, projectService);
        var medium = await RunWorkflowAsync(workflow, modalService.ShowMediumSearch());
        if (medium == null)
        {
            if (!(await modalService.ShowWrongMedium().Result).Cancelled)
            {
                await SearchMediumAsync();
            }

            return;
        }

        if (medium.IsLaunchMedium)
        {
            await ReportLaunchAsync(workflow, medium);
            return;
        }

        var identifier = medium.Identifiers.Count == 1 ? medium.Identifiers[0] : null;
        if (medium.Identifiers.Count > 1
            && await modalService.ShowLegicLaunchDataSelection(medium.Identifiers.Select(a => a.Identity).ToList()) is { Cancelled: false } selection)
        {
            identifier = medium.Identifiers.FirstOrDefault(a => a.Identity == selection.Data as string);
        }

        if (identifier != null)
        {
            peripheralController.RegisterMedium(new StartupMedium(identifier, medium.Uid));
            eventAggregator.GetEvent<MediumSearchEvent>().Publish(new MediumSearchEventArgs(identifier, medium.Uid));
        }
    }

    /// <summary>
    /// Waits, with the launch dialog showing, for the reader to launch the medium on it.
    /// </summary>
    private async Task LaunchAsync()
    {
        using var workflow = new LegicLaunchWorkflow(peripheralController, peripheralService, localizer, settingsService, projectService);
        var medium = await RunWorkflowAsync(workflow, modalService.ShowLegicLaunch());
        if (medium == null)
        {
            logger.LogInformation("LEGIC launch ended: {Status}", workflow.Status);
            if (!(await modalService.ShowLegicLaunchError().Result).Cancelled)
            {
                await LaunchAsync();
            }

            return;
        }

        await ReportLaunchAsync(workflow, medium);
    }

    private async Task ReportLaunchAsync(MediumSearchWorkflowBase workflow, Medium medium)
    {
        var info = medium.LegicLaunchInfo;
        eventAggregator.GetEvent<LegicLaunchEvent>().Publish(new LegicLaunchEventArgs(workflow.Status, info.LegicLaunchCompletion, info.Stamps.ToArray()));
        if (info.LegicLaunchCompletion == LegicLaunchCompletion.Launched)
        {
            await modalService.ShowLegicLaunchSuccess(medium.Identifiers[0].Identity).Result;
        }
        else
        {
            await modalService.ShowLegicLaunchError().Result;
        }
    }

    /// <summary>
    /// Runs the workflow on the peripheral while its dialog shows; cancelling the dialog cancels
    /// the workflow. The medium found, or null when the workflow failed.
    /// </summary>
    private async Task<Medium?> RunWorkflowAsync(MediumSearchWorkflowBase workflow, IModalReference dialog)
    {
        _ = dialog.Result.ContinueWith(a =>
        {
            if (a.Result.Cancelled)
            {
                workflow.Cancel();
            }
        });
        var response = await new CommunicationWorkFlow().StartAsync(workflow, peripheralController);
        dialog.Close();
        return response.ReturnCode == WorkflowCommandsReturnCode.Success ? response.ResponseObject : null;
    }

    /// <summary>
    /// The commands run from the view, so a failure is logged here rather than lost.
    /// </summary>
    private async Task RunAsync(Func<Task> action)
    {
        try
        {
            await action();
        }
        catch (Exception e)
        {
            logger.LogError(e, "Medium search failed");
        }
    }

    private void PeripheralStateChanged(PeripheralStateEventArgs args)
    {
        IsEnabled = args.IsInState(PeripheralState.Peripheral);
        StateHasChanged();
    }
}
