/*
 * Builds the card grid for one project's sites. On the first parameter set it loads the project
 * with its sites and asks the site service for each site's component count and initialized count.
 * Each site becomes a card whose open command navigates to the site detail page. A create-site
 * card is placed first, and the project name becomes the title. Load failures are logged, not
 * rethrown.
 */
namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

using System.Collections.Generic;
using System.Linq;

using Microsoft.AspNetCore.Components;
using Prism.Commands;

using System;

using Domain.Core.Entities.Projects;

using Domain.Core.Entities.Sites;

using Localization.Strings;

using Microsoft.Extensions.Localization;

using Microsoft.Extensions.Logging;

using Presentation.Common.ViewModels;
using Core.Mvvm;
using System.Threading.Tasks;

using ImpromptuInterface;

using UI.Duotones.Atoms.ImageHeaderInfos;


using UI.Duotones;

public class SiteGridViewModel : ViewModel, IViewDispose
{
    private readonly IProjectService projectService;
    private readonly ISiteService siteService;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly ILogger<SiteGridViewModel> logger;
    private readonly DelegateCommand<int?> siteAddCommand;
    private readonly DelegateCommand<int?> siteDetailCommand;

    private bool cardsRendered = false;

    public SiteGridViewModel(IProjectService projectService, ISiteService siteService, IStringLocalizer<CommonStrings> localizer,
        ILogger<SiteGridViewModel> logger, NavigationManager navigationManager)
    {
        this.projectService = projectService;
        this.siteService = siteService;
        this.localizer = localizer;
        this.logger = logger;
        
        // The add card supplies the project id, so the route has the form /site-add/3.
        siteAddCommand = new DelegateCommand<int?>(projectId =>
        {
            navigationManager.NavigateTo($"/site-add/{projectId}");
        });

        // Takes the site id from the card and reads ProjectId when the command runs, giving for
        // example /site-detail/3/7.
        siteDetailCommand = new DelegateCommand<int?>(siteId =>
        {
            navigationManager.NavigateTo($"/site-detail/{ProjectId}/{siteId}");
        });
    }

    [Parameter]
    public int? ProjectId
    {
        get;
        set;
    }
    

    public List<CardModel> Cards
    {
        get => GetValue<List<CardModel>>();
        set => SetValue(value);
    }

    /// <summary>
    /// Counts only site cards because the leading add card is excluded: the add card plus two sites
    /// gives 2, and null Cards gives 0.
    /// </summary>
    public int NumberOfCards => Cards?.Count - 1 ?? 0;

    public string Title
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public void OnViewDispose()
    {
        Dispose(true);
    }

    public override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!cardsRendered)
        {
            cardsRendered = true;
        }
        
        await base.OnAfterRenderAsync(firstRender);
    }

    protected override void OnParametersSet(bool firstParametersSet)
    {
        // Loads only on the first parameter set, so later ProjectId changes do not rebuild the
        // cards.
        if (firstParametersSet)
        {
            try
            {
                InitializeCards();
            }
            catch (Exception e)
            {
                logger.LogError(e, "Failed to load the site grid data");
            }
        }

        base.OnParametersSet(firstParametersSet);
    }

    private void InitializeCards()
    {
        cardsRendered = false;

        var project = projectService.Get(ProjectId, true, 1);
        
        var cardSiteModels = new List<CardSiteModel>();
        foreach (var site in project.Sites)
        {
            // Item1 is the total component count and Item2 the initialized count; both are passed
            // in that order to the header builder.
            var componentCountAndInitializedCount = siteService.GetComponentCountAndInitializedCount(site.Id); 
            var cardSiteModel = new CardSiteModel(localizer["OpenSite"], site.Image, site.Name, 
                BuildImageHeaderInfoList(componentCountAndInitializedCount.Item1, componentCountAndInitializedCount.Item2).ToList(), BuildDescriptionList(site).ToList(), siteDetailCommand,
                site.Id);
            cardSiteModels.Add(cardSiteModel);
        }

        Cards = new List<CardModel>
        {
            new CardSiteAddModel(localizer["CreateNewSite"], siteAddCommand, ProjectId),
        };

        Cards.AddRange(cardSiteModels);

        Title = project.Name;
    }

    private IEnumerable<DescriptionListItem> BuildDescriptionList(Site site)
    {
        yield break;
    }

    private IEnumerable<IImageHeaderInfoItem> BuildImageHeaderInfoList(int total, int initialized)
    {
        // Wraps an anonymous object as IImageHeaderInfoItem through ImpromptuInterface, showing
        // for example "3/5" for 3 initialized components out of 5.
        yield return new
        {
            Title = $"{initialized}/{total}",
            Icon = Icons.ReaderHardware
        }.ActLike<IImageHeaderInfoItem>();
    }
}
