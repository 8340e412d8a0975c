/*
 * Backs a form that edits a component's description, reading the component through the component
 * service and writing the text back as its remark. LoadEditFormData seeds the form from the
 * component's stored description; OnValidSubmit stores the edited text, clears the pending-edit
 * flag, runs the shared submit command and shows a notification. OnReset runs the reset command
 * and then re-runs the base form initialization.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.Commands;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

public class ComponentDescriptionFormViewModel : FormViewModel<ComponentDescriptionFormProperty>
{
    private readonly IComponentService componentService;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly ILogger<ComponentDetailViewModel> logger;
    private readonly IEditFormApplicationCommands editFormApplicationCommands;
    private readonly INotificationMessageService notificationMessageService;
    private Component? currentComponent;

    public ComponentDescriptionFormViewModel(IEventAggregator eventAggregator,
                                             IComponentService componentService,
                                             IStringLocalizer<CommonStrings> localizer,
                                             ILogger<ComponentDetailViewModel> logger,
                                             IComponentDescriptionEditFormApplicationCommands editFormApplicationCommands,
                                             INavigationManager navigationManager,
                                             INotificationMessageService notificationMessageService)
        : base(eventAggregator, navigationManager, notificationMessageService, logger)
    {
        this.componentService = componentService;
        this.localizer = localizer;
        this.logger = logger;
        this.editFormApplicationCommands = editFormApplicationCommands;
        this.notificationMessageService = notificationMessageService;
    }

    [Parameter]
    public int? ProjectId { get; set; }

    [Parameter]
    public int? ComponentId { get; set; }

    /// <summary>
    /// The component is fetched again by ComponentId rather than reusing the one loaded for the
    /// form. A service exception shows its own message to the user, while any other exception shows
    /// a generic localized error; both are logged.
    /// </summary>
    public override async void OnValidSubmit()
    {
        try
        {
            currentComponent = this.componentService.Get(ComponentId);
            currentComponent.SetRemark(Data.Description);
            this.componentService.Update(currentComponent, null, null);

            // The pending-edit flag is cleared before the submit command runs, so handlers of that
            // command see the form as saved.
            this.SetFormHasPendingEdits(false);
            editFormApplicationCommands.SubmitCommand.Execute(null);

            // The success text is the localized ComponentEditSuccess string formatted with the
            // component's door ID.
            await this.notificationMessageService.SuccessAsync(this.localizer["ComponentEditSuccess", this.currentComponent.DoorId]);
        }
        catch (Domain.Core.ServiceException e)
        {
            logger.LogError(e, this.localizer["StoreComponentException"]);
            await this.notificationMessageService.ErrorAsync(e.Message, false);
        }
        catch (Exception e)
        {
            logger.LogError(e, this.localizer["StoreComponentException"]);
            await this.notificationMessageService.ErrorAsync(this.localizer["StoreComponentException"], false);
        }
    }

    /// <summary>
    /// The reset command runs first, then the base form initialization is awaited again.
    /// </summary>
    public override async void OnReset()
    {
        editFormApplicationCommands.ResetCommand.Execute(null);

        await InitializeEditFormAsync();
    }

    protected override ComponentDescriptionFormProperty LoadEditFormData()
    {
        // Loads the current component so the form starts with its existing description.
        currentComponent = this.componentService.Get(ComponentId);
        // If the service returns null, the form starts with a null description.
        return new ComponentDescriptionFormProperty
               {
                   Description = currentComponent?.Description
               };
    }
}
