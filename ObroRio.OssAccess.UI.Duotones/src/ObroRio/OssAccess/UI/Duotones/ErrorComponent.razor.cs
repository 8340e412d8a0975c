/*
 * Shows a caught exception to the user. The exception is logged at critical level whenever
 * parameters are set. After the first render a confirmation modal shows the Title and the
 * exception message. When the modal closes, ModalClosed is raised and, if NavigateToDashboard is
 * set, the page reloads at the root.
 */
using System;
using System.Threading.Tasks;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using static ObroRio.OssAccess.UI.Duotones.ModalExtensions;

namespace ObroRio.OssAccess.UI.Duotones;

public partial class ErrorComponent :ComponentBase
{
	[Inject]
	public IModalService ModalService { get; set; }

	[Inject] 
	public NavigationManager NavigationManager { get; set; }

	[Inject]
	public ILogger<ErrorComponent> Logger { get; set; }

	[Parameter]
	public Exception Exception { get; set; }

	[Parameter] 
	public ErrorBoundary ErrorBoundary { get; set; }

	[Parameter] 
	public string Title { get; set; }

	[Parameter] 
	public bool NavigateToDashboard { get; set; }

	[Parameter] 
	public EventCallback ModalClosed { get; set; }

    protected override async Task OnParametersSetAsync()
    {
	    // Title is passed as the log message template, and this runs on every parameter update, so
	    // one error can be logged more than once.
	    Logger.LogCritical(Exception, Title);
	    await base.OnParametersSetAsync();
    }

    protected override void OnAfterRender(bool firstRender)
    {
	    // The firstRender check shows the modal only once per component instance, and Task.Run
	    // lets rendering finish without waiting for the user to respond.
	    if (firstRender)
	    _ = Task.Run(async () =>
	    {
		    // The button key depends on NavigateToDashboard, so the label matches what happens
		    // after the modal closes.
		    await ModalService.ShowConfirmation(Title, Exception?.Message, (NavigateToDashboard) ? "NavigateToDashboard" : "Proceed");
		    // This code runs on a thread-pool task, so InvokeAsync moves the callback back onto
		    // the component's dispatcher.
		    await InvokeAsync(async () =>
		    {
			    await ModalClosed.InvokeAsync();
		    });
		    if (NavigateToDashboard)
		    {
			    // forceLoad true reloads the app from the server instead of routing inside the
			    // current page.
			    NavigationManager.NavigateTo("/", true);
		    }
	    });
	    base.OnAfterRender(firstRender);
    }
}
