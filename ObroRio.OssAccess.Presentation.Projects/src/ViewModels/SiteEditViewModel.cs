/*
 * Drives the site edit form. LoadEditFormData fetches the site by SiteId and copies its name, Oss
 * site id and image into the form model, and OnValidSubmit writes the edits back. On submit, any
 * attached image file is read first; if that read throws, the error is logged and shown and the
 * submit stops. Otherwise the site entity is updated and passed to the site service with the image
 * bytes. A success notice is then shown and a SiteChanged event is published for other listeners.
 */
namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

using Prism.Events;

using System;
using Domain.Core;
using Common.ViewModels;
using Core.Mvvm;
using Domain.Core.Entities.Sites;
using Localization.Strings;
using Core.Events;
using Core.Extensions;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Infrastructure.Navigation;
using Infrastructure.Services;
using Microsoft.AspNetCore.Components;



public class SiteEditViewModel : FormViewModel<SiteFormProperties>, IViewDispose
{
    private readonly ISiteService siteService;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly IEventAggregator eventAggregator;
    private readonly ILogger<SiteAddViewModel> logger;
    private readonly INotificationMessageService notificationMessageService;

    /// <summary>
    /// Entity loaded by LoadEditFormData. OnValidSubmit updates this same instance, and while it is
    /// null, submit only runs the base handling.
    /// </summary>
    private Site site;

    public SiteEditViewModel(ISiteService siteService, IStringLocalizer<CommonStrings> localizer, INavigationManager navigationManager, IEventAggregator eventAggregator, ILogger<SiteAddViewModel> logger, 
        INotificationMessageService notificationMessageService) : base(eventAggregator, navigationManager, notificationMessageService, logger)
    {
        this.siteService = siteService;
        this.localizer = localizer;
        this.eventAggregator = eventAggregator;
        this.logger = logger;
        this.notificationMessageService = notificationMessageService;
    }

    [Parameter]
    public int? ProjectId
    {
        get;
        set;
    }
    
    [Parameter]
    public int? SiteId { get; set; }

    public override string FormTitle => localizer["EditSite"];

    public override string SubmitText => localizer["Change"];

    /// <summary>
    /// Runs as async void, so failures in the image load and store steps are caught here and turned
    /// into logged errors and notifications.
    /// </summary>
    public override async void OnValidSubmit()
    {
        // For existing data, return directly if it is not actually modified
        if (site == null || !FormHasPendingEdits)
        {
            base.OnValidSubmit();
            return;
        }

        byte[] imageData = null;
        try
        {
            if (Data.FileInfo != null)
            {
                imageData = await Data.FileInfo.LoadFileData();
            }
        }
        catch (Exception e)
        {
            logger.LogError(e, localizer["StoreSiteImageException"]);
            await notificationMessageService.ErrorAsync(localizer["StoreSiteImageException"]);
            return;
        }

        try
        {
            site.Update(Data.Title, Data.SiteId);
            siteService.Add(ProjectId, site, Data.FileInfo.GetContentType(), imageData);
            await notificationMessageService.SuccessAsync(localizer["SiteEditSuccess", site.OssSiteId]);
            // Publishes the SiteId route parameter, or 0 when it is null.
            eventAggregator.GetEvent<DataChangedEvent>()
                .Publish(new DataChangedEventArgs(DataChangedType.SiteChanged, SiteId.GetValueOrDefault()));
            // Base submit handling runs only after a successful store; both failure paths skip it.
            base.OnValidSubmit();
        }
        catch (ServiceException e)
        {
            logger.LogError(e, localizer["StoreSiteException"]);
            await notificationMessageService.ErrorAsync(e.Message);
        }
        catch (Exception e)
        {
            logger.LogError(e, localizer["StoreSiteException"]);
            await notificationMessageService.ErrorAsync(localizer["StoreSiteException"]);
        }
    }

    public void OnViewDispose()
    {
        
    }

    /// <summary>
    /// Gets a model that encapsulates all form edit data fields.
    /// </summary>
    protected override SiteFormProperties LoadEditFormData()
    {
        // Reads the SiteId parameter, so it must be set before the form data loads.
        site = siteService.Get(SiteId, true, -1);

        return new SiteFormProperties
        {
            Title = site.Name,
            SiteId = site.OssSiteId,
            Image = site.Image
        };
    }
}
