/*
 * Handles the form that creates a site inside a project. On a valid submit it first reads the
 * optional image file. It then adds the site through the site service and shows a success
 * notification. Next it publishes a project-changed event carrying the project id and passes
 * control to the base form's submit handling. Failures are logged and shown as notifications
 * instead of being thrown.
 */
using Microsoft.AspNetCore.Components;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Domain.Core;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

public class SiteAddViewModel(
    ISiteService siteService,
    IStringLocalizer<CommonStrings> localizer,
    INavigationManager navigationManager,
    ILogger<SiteAddViewModel> logger,
    INotificationMessageService notificationMessageService,
    IEventAggregator eventAggregator) : FormViewModel<SiteFormProperties>(eventAggregator, navigationManager, notificationMessageService, logger)
{
    private readonly ISiteService siteService = siteService;
    private readonly IStringLocalizer<CommonStrings> localizer = localizer;
    private readonly ILogger<SiteAddViewModel> logger = logger;
    private readonly INotificationMessageService notificationMessageService = notificationMessageService;
    private readonly IEventAggregator eventAggregator = eventAggregator;

    /// <summary>
    /// Id of the project that receives the site, supplied as a component parameter; it is passed to
    /// the service and to the change event.
    /// </summary>
    [Parameter]
    public int? ProjectId { get; set; }

    public override string FormTitle => localizer["CreateNewSite"];
    public override string SubmitText => localizer["Create"];

    public override async void OnValidSubmit()
    {
        byte[]? imageData = null;
        // When no file is selected, imageData stays null and the site is added without image
        // bytes.
        if (Data.FileInfo is not null)
        {
            try
            {
                imageData = await Data.FileInfo.LoadFileData();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, localizer["StoreSiteImageException"]);
                await notificationMessageService.ErrorAsync(localizer["StoreSiteImageException"]);
                // A failed read ends the submit here, so no site is created.
                return;
            }
        }

        try
        {
            siteService.Add(ProjectId, Site.Create(Data.SiteId, Data.Title), Data.FileInfo.GetContentType(), imageData);
            await notificationMessageService.SuccessAsync(localizer["SiteAddSuccess", Data.SiteId]);

            // Published only after the add succeeded, so listeners refresh the owning project.
            eventAggregator.GetEvent<DataChangedEvent>().Publish(new(DataChangedType.ProjectChanged, ProjectId!.Value));

            base.OnValidSubmit();
        }
        catch (ServiceException ex)
        {
            logger.LogError(ex, localizer["StoreSiteException"]);
            // Service errors show their own message, while any other exception gets the generic
            // localized text below.
            await notificationMessageService.ErrorAsync(ex.Message);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, localizer["StoreSiteException"]);
            await notificationMessageService.ErrorAsync(localizer["StoreSiteException"]);
        }
    }

    /// <summary>
    /// A new form starts from empty site properties.
    /// </summary>
    protected override SiteFormProperties LoadEditFormData()
    {
        return new SiteFormProperties();
    }
}
