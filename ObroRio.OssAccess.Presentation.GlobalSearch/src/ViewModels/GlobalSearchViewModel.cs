/*
 * Runs a global search each time a GlobalSearchEvent carries a search string, and publishes the
 * outcome as one tree of project, site and component results in SearchResults. Projects are
 * queried first, then sites, then components; a site or component found without its parents pulls
 * those parents into the tree as uncounted entries, so each match sits under its project and site.
 * The searchResultsCount field is shared by these steps and holds the total for the current
 * search. The event subscription made in the constructor lasts until OnViewDispose removes it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Presentation.Common.Extensions;

namespace ObroRio.OssAccess.Presentation.GlobalSearch.ViewModels
{
	/// <summary>
	/// Represents the view model for the global search.
	/// </summary>
	public class GlobalSearchViewModel : ViewModel, IViewDispose
	{
		private readonly IEventAggregator eventAggregator;
		private readonly IProjectService projectService;
		private readonly ISiteService siteService;
		private readonly IComponentService componentService;
		private readonly NavigationManager navigationManager;
		private readonly IStringLocalizer<CommonStrings> localizer;
		/// <summary>
		/// Reset at the start of each search and raised once for each counted entry. For example, a
		/// project match, two matching sites in it and one component match in another project's
		/// site give a total of 4.
		/// </summary>
		private int searchResultsCount;


	    /// <summary>
		/// Initializes a new instance of the <see cref="GlobalSearchViewModel"/> class.
		/// </summary>
	    public GlobalSearchViewModel(
		    IProjectService projectService,
		    ISiteService siteService,
		    IComponentService componentService,
			NavigationManager navigationManager,
			IStringLocalizer<CommonStrings> localizer, 
			IEventAggregator eventAggregator)
		{
			this.projectService = projectService;
			this.siteService = siteService;
			this.componentService = componentService;
			this.navigationManager = navigationManager;
			this.localizer = localizer;
			this.eventAggregator = eventAggregator;
			
			// ThreadOption.UIThread runs each search on the UI thread, so the SearchResults
			// replacement reaches the view from that thread.
			eventAggregator.GetEvent<GlobalSearchEvent>().Subscribe(UpdateSearchResults, ThreadOption.UIThread);
		}

		/// <summary>
		/// Gets or sets the results of the search.
		/// </summary>
		/// <value>The search results.</value>
		public SearchResultsModel SearchResults
		{
			get => GetValue<SearchResultsModel>();
			set => SetValue(value);
		}
		public void OnViewDispose()
		{
			// Without this, the event aggregator would keep calling this view model after its view
			// is gone.
			eventAggregator.GetEvent<GlobalSearchEvent>().Unsubscribe(UpdateSearchResults);
		}
		
		////////////////////////////////////////////////////////////////////////////
		// Private functions
		////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Updates the search results.
		/// </summary>
		/// <param name="searchString">The search string.</param>
		private void UpdateSearchResults(string searchString)
		{
			// Cleared first because the Find steps only ever add to it.
			searchResultsCount = 0;
			var results = new SearchResultsModel(new List<SearchResultProjectModel>());
			var projectResults = results.SearchResultProjects;
			FindProjectResults(searchString, projectResults);
			// Sites run after projects so a site reuses its project's entry from the project query
			// instead of creating an uncounted one.
			FindSiteResults(searchString, projectResults);
			FindComponentResults(searchString, projectResults);
			results.TotalCount = searchResultsCount;
			// A new model replaces the old one whole rather than being edited, so each search
			// starts from an empty tree.
			SearchResults = results;
		}

		private void FindProjectResults(string searchString, List<SearchResultProjectModel> projectResults)
		{
			var projectSpec = new ProjectGlobalSearchSpec(searchString);
			var projects = projectService.Find(projectSpec);
			foreach (var project in projects) {
				GetProjectResultMaybeCreateAndAppend(projectResults, project, true);
			}
		}

		private SearchResultProjectModel GetProjectResultMaybeCreateAndAppend(List<SearchResultProjectModel> projectResults, 
			Project project, bool shallCount = false)
		{
			// Lookup is by Id, so a project met again by a later site or component reuses its one
			// entry instead of adding a duplicate; new entries are appended.
			var projectIndex = projectResults.FindIndex(a => a.Id == project.Id);
			if (projectIndex == -1) {
				// The project is was not found so it has to be created 
				var projectResult = new SearchResultProjectModel(project.Id, project.Name, project.SearchStamp, 
					project.RemainingSearchStamp, 
					project.Active,
					new List<SearchResultSiteModel>());
				projectResults.Add(projectResult);
				// Only direct project matches pass true; parents created for a site or component
				// stay at Count 0 for themselves.
				if (shallCount) {
					searchResultsCount++;
					projectResult.Count++;
				}
				return projectResult;
			} else {
				// The project was found so return it
				return projectResults[projectIndex];
			}
		}
		
		private void FindSiteResults(string searchString, List<SearchResultProjectModel> projectResults)
		{
			var siteSpec = new SiteGlobalSearchSpec(searchString, false);
			var sites = siteService.Find(siteSpec);
			foreach (var site in sites) {
				GetResultParentsMaybeCreateAndAppend(projectResults, site, true);
			}
		}

		private (SearchResultProjectModel, SearchResultSiteModel) GetResultParentsMaybeCreateAndAppend(List<SearchResultProjectModel> projectResults, 
			Site site, bool shallCount = false)
		{
			// Fetches the parent project so the site can be placed under it, creating that
			// project's entry without counting it if the project query did not match it.
			var project = projectService.Get(site.ProjectId);
			var projectResult = GetProjectResultMaybeCreateAndAppend(projectResults, project);
			var siteIndex = projectResult.Sites.FindIndex(a => a.Id == site.Id);
			if (siteIndex == -1) {
				// The site was not found so it has to be created
				ICommand navigateToSiteDetail = new DelegateCommand<int?>(siteId =>
				{
					// The project id is taken from the captured site, while the site id comes from
					// the command parameter.
					navigationManager.NavigateTo($"/site-detail/{site.ProjectId}/{siteId}");
				});
				var siteCard = new CardSiteModel(
					localizer["OpenSite"],
					site.Image,
					site.Name,
					site.BuildImageHeaderInfoList().ToList(),
					site.BuildDescriptionList(localizer).ToList(),
					navigateToSiteDetail,
					site.Id);
				var siteResult = new SearchResultSiteModel(site.Id, siteCard, 
					new List<SearchResultComponentModel>());
				projectResult.Sites.Add(siteResult);
				// Site matches pass true, so they add one to the total and to their project's
				// count; sites created only to hold a component do not.
				if (shallCount) {
					searchResultsCount++;
					projectResult.Count++;
				}

				return (projectResult, siteResult);
			} else {
				// The site was found so return it
				return (projectResult, projectResult.Sites[siteIndex]);
			}
		}

		
		private void FindComponentResults(string searchString, List<SearchResultProjectModel> projectResults)
		{
			// The spec is given the site service.
			var componentSpec = new ComponentGlobalSearchSpec(searchString, siteService);
			var components = componentService.Find(componentSpec);
			foreach (var component in components)
			{
				AddComponentResult(projectResults, component);
			}
		}

		private void AddComponentResult(List<SearchResultProjectModel> projectResults, Component component) {
			// Components only carry a SiteId, so the site is fetched to reach both the site entry
			// and its project.
			var siteModel = siteService.Get(component.SiteId);
			var (projectResultModel, siteResultModel) = 
				GetResultParentsMaybeCreateAndAppend(projectResults, siteModel);
			ICommand navigateToComponentDetail = new DelegateCommand<int?>(componentId =>
			{
				navigationManager.NavigateTo(
					$"/component-detail/{siteModel.ProjectId}/{siteModel.Id}/{componentId}");
			});
			var componentCard = new CardComponentModel(
					new ComponentInitializedSpec().IsSatisfiedBy(component),
					component.ComponentType.ToIconString(),
					localizer["OpenComponent"],
					component.Image,
					component.Name,
					component.BuildDescriptionList(localizer).ToList(),
					navigateToComponentDetail,
					component.Id);
			var componentResult = new SearchResultComponentModel(component.Id, componentCard);
			siteResultModel.ComponentCards.Add(componentResult);
			// Each component returned by the query adds one entry and one count, both to the total
			// and to its project's Count.
			searchResultsCount++;
			projectResultModel.Count++;
		}
	}
}
