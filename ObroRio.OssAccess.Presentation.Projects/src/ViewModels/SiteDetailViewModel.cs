/*
 * Backs a Blazor site detail page: the first parameter set loads the project and the site through
 * the services and fills the header image, info, breadcrumb and tab bar properties the view binds
 * to. After the first render it moves to the component grid. Each location change recomputes the
 * active tab and the edit state, then rebuilds the tab bar and kebab menu. Delete asks for
 * confirmation in a modal, deletes through the site service, reports the result and returns to the
 * project. The constructor registers a filter-view command and subscribes to DataChangedEvent,
 * Dispose removes both, and site or component change events reload the data.
 */
using System.Linq;
using System.Windows.Input;
using Blazored.Modal;
using Blazored.Modal.Services;
using ImpromptuInterface;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using Prism.Events;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Infrastructure.Adapters;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Projects.Commands;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Atoms.Breadcrumbs;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;
using ObroRio.OssAccess.UI.Duotones.Molecules.QuantityList;
using ObroRio.OssAccess.UI.Duotones.Molecules.TabBar;
using ObroRio.OssAccess.Core.Events;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

public class SiteDetailViewModel : DetailViewModel<Site>
{
    private readonly IProjectService projectService;
    private readonly ISiteService siteService;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly IModalService modalService;
    private readonly INavigationManager navigationManager;
    private readonly IEventAggregator eventAggregator;
    private readonly ILogger<SiteDetailViewModel> logger;
    private readonly INotificationMessageService notificationMessageService;
    private readonly IComponentApplicationCommands componentApplicationCommands;

    private Site currentSite;
    private bool componentTabActive;
    private bool doorGroupTabActive;

    public SiteDetailViewModel(IProjectService projectService, ISiteService siteService,
        IPeripheralController peripheralController,
        IStringLocalizer<CommonStrings> localizer, IModalService modalService, INavigationManager navigationManager,
        IEventAggregator eventAggregator, ILogger<SiteDetailViewModel> logger,
        INotificationMessageService notificationMessageService, IComponentApplicationCommands componentApplicationCommands, IFilePickerAdapter filePicker)
        : base(peripheralController, siteService, logger, localizer, navigationManager,
            notificationMessageService, filePicker)
    {
        this.projectService = projectService;
        this.siteService = siteService;
        this.localizer = localizer;
        this.modalService = modalService;
        this.navigationManager = navigationManager;
        this.eventAggregator = eventAggregator;
        this.logger = logger;
        this.notificationMessageService = notificationMessageService;
        this.componentApplicationCommands = componentApplicationCommands;

        // The argument sets the sidebar state inversely: null shows it, true hides it and false
        // shows it.
        ShowFilterViewCommand = new DelegateCommand<bool?>((a) => { SidebarVisible = !a ?? true; });
        componentApplicationCommands.ShowFilterView.RegisterCommand(ShowFilterViewCommand);

        // Prism delivers the event on the UI thread, so DataChanged can assign bound properties
        // directly.
        eventAggregator.GetEvent<DataChangedEvent>().Subscribe(DataChanged, ThreadOption.UIThread);
        SidebarVisible = true;
    }

    [Parameter]
    public int? ProjectId { get; set; }

    public DelegateCommand<bool?> ShowFilterViewCommand { get; }

    public IEnumerable<IBreadcrumb> BreadcrumbItems
    {
        get => GetValue<IEnumerable<IBreadcrumb>>();
        private set => SetValue(value);
    }

    public IEnumerable<ITabBarItem> TabBarItems
    {
        get => GetValue<IEnumerable<ITabBarItem>>();
        private set => SetValue(value);
    }

    public IEnumerable<IQuantityListItem> QuantityList
    {
        get => GetValue<IEnumerable<IQuantityListItem>>();
        private set => SetValue(value);
    }
    public bool SidebarVisible
    {
        get => GetValue<bool>();
        protected set => SetValue(value);
    }

    public override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // The component grid is opened as the default tab, and LocationChanged then marks the
            // components tab active.
            await navigationManager.NavigateToAsync($"/component-grid/{ProjectId}/{Id}");
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    public override async Task NavigateBack()
    {
        // The project detail route is opened before the base class runs its own back navigation.
        await navigationManager.NavigateToAsync($"/project-detail/{ProjectId}");
        await base.NavigateBack();
    }

    protected override void OnParametersSet(bool firstParametersSet)
    {
        if (firstParametersSet)
        {
            // Data is loaded only once per component instance; later reloads come from
            // DataChanged.
            LoadData();
        }

        base.OnParametersSet(firstParametersSet);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            componentApplicationCommands.ShowFilterView.UnregisterCommand(ShowFilterViewCommand);
            eventAggregator.GetEvent<DataChangedEvent>().Unsubscribe(DataChanged);
        }

        base.Dispose(disposing);
    }

    protected override async void EntityDelete()
    {
        // Nothing happens while the edit form is open, or when no site was loaded.
        if (EditActive || currentSite == null)
        {
            return;
        }

        // The modal is given the site's OssSiteId as text for its confirmation message.
        var modalRes = await modalService.ShowSiteDelete(currentSite.OssSiteId.ToString());

        // A null modal result counts as not confirmed, just like an explicit cancel.
        if (modalRes?.Cancelled == false)
        {
            try
            {
                // The OssSiteId is read before Delete so the success message can still name the
                // site.
                var extractedOssSiteId = siteService.Get(Id).OssSiteId;

                siteService.Delete(Id);

                await notificationMessageService.SuccessAsync(localizer["SiteDeleteSuccess", extractedOssSiteId]);

                await NavigateBack();
            }
            catch (ServiceException exception)
            {
                // Service exceptions show their own message to the user, while any other exception
                // shows the generic localized delete error.
                logger.LogError(exception, localizer["DeleteSiteException"]);
                await notificationMessageService.ErrorAsync(exception.Message, false);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, localizer["DeleteSiteException"]);
                await notificationMessageService.ErrorAsync(localizer["DeleteSiteException"], false);
            }
        }
    }

    protected override async void EntityEdit()
    {
        // A second edit request is ignored while the edit route is already active.
        if (!EditActive)
            await navigationManager.NavigateToAsync($"/site-edit/{ProjectId}/{Id}");
    }

    protected override void LocationChanged(object sender, LocationChangedEventArgs e)
    {
        // The checks are substring matches on the URL, so "/component-grid/3/7" activates the
        // components tab and clears the door group tab.
        componentTabActive = e.Location.Contains("component-grid");
        doorGroupTabActive = e.Location.Contains("site-doorgroup");

        EditActive = e.Location.Contains("site-edit");
        // ToList fixes the Active flags as they stand right now, so the view gets a new list on
        // each change.
        TabBarItems = BuildTabBarItemList().ToList();
        KebabMenu = BuildKebabMenu();
    }


    private void LoadData()
    {
        try
        {
            var project = projectService.Get(ProjectId);

            // The second argument of Get is passed as true here, while DataChanged calls Get
            // without it.
            currentSite = siteService.Get(Id, true);
            Title = currentSite.Name;
            Image = currentSite.Image;
            ImageHeaderInfo = BuildImageHeaderInfoList(currentSite).ToList();
            DescriptionList = BuildDescriptionList(currentSite).ToList();
            QuantityList = BuildQuantityList(currentSite).ToList();
            BreadcrumbItems = BuildBreadcrumbItemList(project).ToList();
            TabBarItems = BuildTabBarItemList().ToList();
        }
        catch (Exception ex)
        {
            // A failure is only logged, so the properties assigned before the failing step keep
            // their new values and the rest keep their old ones.
            logger.LogError(ex, "Failed to load the site detail data");
        }
    }

    private IEnumerable<IBreadcrumb> BuildBreadcrumbItemList(Project project)
    {
        // ActLike wraps the anonymous object as an IBreadcrumb proxy; the single crumb links back
        // to the project detail page.
        yield return new
        {
            Title = project.Name,
            OnClick = new EventHandler((_, _) => navigationManager.NavigateToAsync($"/project-detail/{project.Id}"))
        }.ActLike<IBreadcrumb>();
    }

    private IEnumerable<ITabBarItem> BuildTabBarItemList()
    {
        // Both tabs take their Active flags from LocationChanged, so both stay inactive until the
        // first location change is handled.
        yield return new
        {
            Title = localizer["Components"],
            Active = componentTabActive,
            OnClick = EventCallback.Factory.Create(this, NavigateToComponent)
        }.ActLike<ITabBarItem>();

        yield return new
        {
            Title = localizer["DoorGroups"],
            Active = doorGroupTabActive,
            OnClick = EventCallback.Factory.Create(this, NavigateToDoorGroupComponent)
        }.ActLike<ITabBarItem>();
    }

    private IEnumerable<IQuantityListItem> BuildQuantityList(Site site)
    {
        var initializedComponents = site.GetInitializedComponents();
        var groups = site.Components.GroupBy(e => e.ComponentType);

        var boardGroup = groups.Where(a => a.Key is ComponentType.AccessBoard or ComponentType.OperationBoard or ComponentType.UnlockingBoard)
            .SelectMany(e => e);
        var doorGroup = groups.Where(a => a.Key == ComponentType.DoorGroup).SelectMany(e => e);
        var interfaceGroup = groups.Where(a => a.Key == ComponentType.Interface).SelectMany(e => e);
        var lockOrGateGroup = groups.Where(a => a.Key is ComponentType.DoorLock or ComponentType.Gate).SelectMany(e => e);
        var processGroup = groups.Where(a => a.Key == ComponentType.Process).SelectMany(e => e);

        yield break;
    }

    private IEnumerable<DescriptionListItem> BuildDescriptionList(Site site)
    {
        yield break;
    }

    /// <summary>
    /// Edit and delete, inactive while the edit form is open.
    /// </summary>
    private IKebabMenu BuildKebabMenu()
    {
        // Each entry raises the inherited EditEventHandler or DeleteEventHandler with this view
        // model as sender.
        return new KebabMenuModel(MenuItems: new IKebabMenu[]
        {
            new KebabMenuModel(localizer["EditSite"], !EditActive, EventCallback.Factory.Create(this, () => EditEventHandler(this, EventArgs.Empty))),
            new KebabMenuModel(localizer["SiteDeleteTitle"], !EditActive, EventCallback.Factory.Create(this, () => DeleteEventHandler(this, EventArgs.Empty)))
        });
    }

    private IEnumerable<IImageHeaderInfoItem> BuildImageHeaderInfoList(Site site)
    {
        // Shows initialized components over all components, for example "3/5" when three of five
        // are initialized.
        yield return new
        {
            Value = $"{site.GetInitializedComponents().Count()}/{site.Components.Count}",
            IconSvg = Icons.ReaderHardware
        }.ActLike<IImageHeaderInfoItem>();
    }

    private void NavigateToComponent()
    {
        navigationManager.NavigateToAsync($"/component-grid/{ProjectId}/{Id}");
    }

    private void NavigateToDoorGroupComponent()
    {
        // Unlike the component grid route, this route carries only the site Id.
        navigationManager.NavigateToAsync($"/site-doorgroup/{Id}");
    }

    private void DataChanged(DataChangedEventArgs args)
    {
        // Only these four change types trigger a reload; all other change types are ignored.
        if (args.ChangedType is DataChangedType.SiteChanged or DataChangedType.ComponentChanged
            or DataChangedType.ComponentInitialized or DataChangedType.ComponentNeutralized)
        {
            currentSite = siteService.Get(id: Id);
            LoadData();
        }
    }
}
