/*
 * Turns each change of the search box into navigation. Typing outside the results page stores a
 * return URI and opens /search-results/<text>. Typing on that page republishes the text as a
 * GlobalSearchEvent. Clearing the text navigates back to the stored URI. EditsPending mirrors
 * PendingEditsEvent through a subscription taken in the constructor and released in Dispose. A
 * LocationChanged handler, attached when a search starts, empties SearchText once navigation
 * leaves the results page and then detaches itself.
 */
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using Microsoft.AspNetCore.Components.Routing;

namespace ObroRio.OssAccess.Presentation.StatusBar.ViewModels
{
    public class SearchBarViewModel : ViewModel
    {
        private readonly SubscriptionToken searchBarStateEventSubToken;

        private readonly IEventAggregator eventAggregator;
        private readonly INavigationManager navigationManager;
        /// <summary>
        /// Return target for a cleared search. It starts as the URI at construction and is
        /// replaced, possibly rewritten to a detail page, whenever a search starts outside the
        /// results page.
        /// </summary>
        private string uriBeforeSearch;

        public SearchBarViewModel(INavigationManager navigationManager, IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            this.navigationManager = navigationManager;
            uriBeforeSearch = navigationManager.Uri;
            this.EditsPending = false;

            // The token is kept so that Dispose can remove this lambda; passing a new lambda to
            // Unsubscribe would not match it.
            this.searchBarStateEventSubToken = eventAggregator.GetEvent<PendingEditsEvent>().Subscribe(state => this.EditsPending = state);
        }

        public string SearchText
        {
            get => this.GetValue<string>();
            set => this.SetValue(value);
        }

        public bool EditsPending
        {
            get => this.GetValue<bool>();
            set => this.SetValue(value);
        }

        public void SearchChanged(string searchString)
        {
            // The second check runs only when the first returns false, so reaching the navigation
            // means the text is blank. Example: on "/site-grid/7", typing "a" starts a search and
            // stores "/project-detail/7", "ab" is published, and deleting back to "" returns to
            // "/project-detail/7".
            if (!this.SearchedOnFirstCharacterTyped(searchString) && !this.SearchedOnSubsequentCharacterTyped(searchString))
            {
                this.navigationManager.NavigateToAsync(uriBeforeSearch);
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only on the managed disposal path: the subscription is removed by token first,
                // then the token is disposed.
                this.eventAggregator.GetEvent<PendingEditsEvent>().Unsubscribe(this.searchBarStateEventSubToken);
                this.searchBarStateEventSubToken.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Detects first character typed and checks view between allowed views to run search. If possible to search, renders info in view
        /// </summary>
        /// <param name="searchString">search text</param>
        private bool SearchedOnFirstCharacterTyped(string searchString)
        {
            if (navigationManager.Uri.Contains("search-results") == false && string.IsNullOrWhiteSpace(searchString) is false)
            {
                // Must run before the navigation below, because it reads navigationManager.Uri,
                // which could otherwise already point at the results page.
                this.PrepareExitFromSearch();                

                this.navigationManager.NavigateToAsync("/search-results/" + searchString);

                // Attached once for each search started outside the results page; ClearSearchText
                // removes it when the user leaves.
                this.navigationManager.LocationChanged += this.ClearSearchText;

                this.SearchText = searchString;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Detects subsequently typed character and checks view between allowed views to run search. If possible to search, renders info in view
        /// </summary>
        /// <param name="searchString">search text</param>
        private bool SearchedOnSubsequentCharacterTyped(string searchString)
        {
            // Already on the results page: the text is published as a GlobalSearchEvent instead of
            // navigating again.
            if (navigationManager.Uri.Contains("search-results") && string.IsNullOrWhiteSpace(searchString) is false)
            {
                this.eventAggregator.GetEvent<GlobalSearchEvent>().Publish(searchString);

                this.SearchText = searchString;

                return true;
            }
            else
            {
                // From SearchChanged this branch only sees blank text, because non-blank text off
                // the results page is handled by the first check; returning false triggers the
                // navigation back.
                this.SearchText = string.Empty;

                return false;
            }
        }

        /// <summary>
        /// Maps the current page to the detail page it belongs to, using numeric path segments as
        /// ids. Example: "/component-grid/3/8" splits into "", "component-grid", "3" and "8",
        /// giving ids ["3","8"] and "/site-detail/3/8". A URI that matches no rule, or has a
        /// different id count, is kept unchanged.
        /// </summary>
        private void PrepareExitFromSearch()
        {
            uriBeforeSearch = navigationManager.Uri;
            var uriSegments = uriBeforeSearch.Split('/');

            var ids = new List<string>();

            foreach (var segment in uriSegments)
            {
                if (int.TryParse(segment, out _))
                {
                    ids.Add(segment);
                }
            }

            // The checks run in sequence on the possibly rewritten value. A rewritten detail URI
            // contains none of the later keys, so at most one rewrite happens.
            if (uriBeforeSearch.Contains("site-grid") && ids.Count == 1)
            {
                uriBeforeSearch = "/project-detail/" + ids[0];
            }

            if (uriBeforeSearch.Contains("component-grid") && ids.Count == 2)
            {
                uriBeforeSearch = "/site-detail/" + ids[0] + '/' + ids[1];
            }

            if (uriBeforeSearch.Contains("component-sync") && ids.Count == 3)
            {
                uriBeforeSearch = "/component-detail/" + ids[0] + '/' + ids[1] + '/' + ids[2];
            }

            if (uriBeforeSearch.Contains("project-edit") && ids.Count == 1)
            {
                uriBeforeSearch = "/project-detail/" + ids[0];
            }

            if (uriBeforeSearch.Contains("site-add") && ids.Count == 1)
            {
                uriBeforeSearch = "/project-detail/" + ids[0];
            }

            if (uriBeforeSearch.Contains("site-edit") && ids.Count == 2)
            {
                uriBeforeSearch = "/site-detail/" + ids[0] + '/' + ids[1];
            }
        }

        /// <summary>
        /// clears search value
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="args">event args</param>
        private void ClearSearchText(object? sender, LocationChangedEventArgs args)
        {
            // Moving between result pages keeps both the handler and the text.
            if (args.Location.Contains("search-results"))
            {
                return;
            }

            if (String.IsNullOrEmpty(this.SearchText) == false)
            {
                this.SearchText = string.Empty;
                this.ShouldRender();
            }

            // Detaching here leaves one handler per search session; the next search started from
            // another page attaches it again.
            this.navigationManager.LocationChanged -= this.ClearSearchText;
        }
    }
}
