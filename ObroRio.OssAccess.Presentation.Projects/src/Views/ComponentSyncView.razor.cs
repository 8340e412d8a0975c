/*
 * Blazor page for syncing a component at the route below, shown inside the ComponentDetailView
 * layout and backed by ComponentSyncViewModel. A one-second timer, started in the constructor,
 * refreshes a local clock string and a device clock string, then pushes them into the two diff
 * tables when those are set. The form's edit context is rebuilt each time the view model raises
 * OnEditContextChangedEvent, and every field change is passed back to the view model. Dispose
 * stops the timer and drops that subscription. Two render fragments build call-to-action content
 * around a command that the caller supplies.
 */
using Blazored.FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.Commands;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.UI.Duotones.Molecules.ComponentCTA;
using ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead;
using System;
using System.Threading.Tasks;
using System.Windows.Input;


namespace ObroRio.OssAccess.Presentation.Projects.Views;

[Microsoft.AspNetCore.Components.Route("/component-sync/{ProjectId:int}/{SiteId:int}/{ComponentId:int?}")]
[Microsoft.AspNetCore.Components.Layout(typeof(ComponentDetailView))]
public partial class ComponentSyncView : MvvmViewBase<ObroRio.OssAccess.Presentation.Projects.ViewModels.ComponentSyncViewModel>
{
    /// <summary>
    /// Ticks from construction onward, not from first render, and raises Elapsed on a thread-pool
    /// thread.
    /// </summary>
    private readonly System.Timers.Timer dateTimeTimer;
    private DiffTableData? timerDbDiffTableData;
    private DiffTableData? timerDeviceDiffTableData;
    private string? componentTypePlaceholder;
    private EditContext? editContext;
    /// <summary>
    /// Uses the same format as the timer, so both clocks show load time until the first tick.
    /// </summary>
    private string currentDateTime = System.DateTime.Now.ToString("dd.MM.yyyy, HH:mm:ss");
    private string deviceDateTime = System.DateTime.Now.ToString("dd.MM.yyyy, HH:mm:ss");


    public ComponentSyncView()
    {
        this.dateTimeTimer = new System.Timers.Timer(1000);
        this.dateTimeTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.DateTimeTimerElapsed);
        this.dateTimeTimer.AutoReset = true;
        this.dateTimeTimer.Start();
    }

    [Microsoft.AspNetCore.Components.Parameter] public int? ProjectId { get; set; }
    [Microsoft.AspNetCore.Components.Parameter] public int? SiteId { get; set; }
    [Microsoft.AspNetCore.Components.Parameter] public int? ComponentId { get; set; }
    [Microsoft.AspNetCore.Components.Inject] 
    private Microsoft.JSInterop.IJSRuntime? JSRuntime { get; set; }
    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.Extensions.Localization.IStringLocalizer<CommonStrings> localizer { get; set; }
    [Microsoft.AspNetCore.Components.Inject]
    private ObroRio.OssAccess.Presentation.Projects.Commands.IComponentEditFormApplicationCommands editFormApplicationCommands { get; set; }
    
    /// <summary>
    /// The form's edit context is built on the view model's, again each time the view model
    /// changes it, and tells the view model of every field change (its pending edits).
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();

        // Subscribing before the first build lets later context swaps from the view model replace
        // the form's context.
        this.BindingContext.OnEditContextChangedEvent += this.CreateEditContext;
        this.CreateEditContext();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs after every render, not only the first, so tooltips are set up on elements that
        // appear in later renders too.
        if (this.JSRuntime is not null)
            await this.JSRuntime.InvokeVoidAsync(UI.Duotones.InteropFunctions.InitTooltips);

        await base.OnAfterRenderAsync(firstRender);
    }
    
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.dateTimeTimer.Dispose();
            // Removing the handler stops the view model from calling CreateEditContext on a
            // disposed view.
            this.BindingContext.OnEditContextChangedEvent -= this.CreateEditContext;
        }

        base.Dispose(disposing);
    }   
    
    /// <summary>
    /// Bound to Syncing, so the view renders again when a synchronisation ends.
    /// </summary>
    private bool SyncDisabled => this.Bind(a => a.Syncing) || !this.BindingContext.CanSynchronize;

    private void CreateEditContext()
    {
        // The view model's EditContext object is the model of this new context; any earlier
        // context and its handler are simply replaced.
        this.editContext = new EditContext(this.BindingContext.EditContext);
        this.editContext.OnFieldChanged += (_, _) => this.BindingContext.OnEditContextFieldChanged();
    }
    
    /// <summary>
    /// Only updates fields and the diff tables; it does not call StateHasChanged itself.
    /// </summary>
    private async void DateTimeTimerElapsed(object? sender, System.Timers.ElapsedEventArgs args) 
    {
        this.currentDateTime = System.DateTime.Now.ToString("dd.MM.yyyy, HH:mm:ss");
        
        var deviceInitialDateTime = this.BindingContext.Device.DateTime.Value;

        // Extrapolates the device clock from a reference point: device reported 10:00:00 when
        // DeviceRefTime was 12:00:00 local; at 12:00:05 this yields 10:00:05.
        this.deviceDateTime = (deviceInitialDateTime + (System.DateTime.Now - this.BindingContext.DeviceRefTime))
            .ToString("dd.MM.yyyy, HH:mm:ss");

        // Device and database tables get different strings: device time and local time.
        if (this.timerDeviceDiffTableData is not null)
            await this.timerDeviceDiffTableData.UpdateDataAsync(this.deviceDateTime);
        
        if (this.timerDbDiffTableData is not null)
            await this.timerDbDiffTableData.UpdateDataAsync(this.currentDateTime);
    }
    
    /// <summary>
    /// The returned fragment takes the command to bind to the CTA button; the localized texts are
    /// looked up each time it renders.
    /// </summary>
    private RenderFragment<ICommand> GetMediumSearchCTAContent() =>
        (ICommand command) => (RenderTreeBuilder builder) =>
        {
            builder.OpenComponent(0, typeof(ComponentCTAContent));
            builder.AddAttribute(1, "Image", Icons.MediumScan);
            builder.AddAttribute(3, "Message", (string)this.localizer[nameof(CommonStrings.CTASearchMedium)]);
            builder.AddAttribute(4, "CommandText", (string)this.localizer[nameof(CommonStrings.MediumSearch)]);
            builder.AddAttribute(5, "Command", command);
            builder.CloseComponent();
        };
    
    /// <summary>
    /// Same layout as the medium-search fragment, with the connect icon and connect texts.
    /// </summary>
    private RenderFragment<ICommand> GetComponentSearchCTAContent() =>
        (ICommand command) => (RenderTreeBuilder builder) =>
        {
            builder.OpenComponent(0, typeof(ComponentCTAContent));
            builder.AddAttribute(1, "Image", Icons.ComponentConnect);
            builder.AddAttribute(3, "Message", (string)this.localizer[nameof(CommonStrings.CTAConnectComponent)]);
            builder.AddAttribute(4, "CommandText", (string)this.localizer[nameof(CommonStrings.ConnectComponent)]);
            builder.AddAttribute(5, "Command", command);
            builder.CloseComponent();
        };
}
