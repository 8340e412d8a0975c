/*
 * Keeps the settings tab bar in step with the current address. Every LocationChanged event from
 * the navigation manager sets one flag per tab from the new location. The three-item list is then
 * rebuilt and assigned through SetValue, so the view gets a fresh value. Each item is an anonymous
 * object made to act as ITabBarItem, and clicking it navigates to its section unless that tab is
 * already active. Because the flags are set only in the location handler, the first render
 * navigates to the current URI again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Molecules.TabBar;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Infrastructure.Navigation;
using Impromptu = ImpromptuInterface.Impromptu;

namespace ObroRio.OssAccess.Presentation.Settings.ViewModels
{
    public class SettingsDetailViewModel : ViewModel
    {
        public IEnumerable<ITabBarItem> TabBarItems
        {
            get => GetValue<IEnumerable<ITabBarItem>>(nameof(TabBarItems));
            private set => SetValue(value, nameof(TabBarItems));
        }

        /// <summary>
        /// All three flags start false and are written only in LocationChanged, so no tab shows as
        /// active until a location change arrives.
        /// </summary>
        private bool settingsTabActive;
        private bool updatesTabActive;
        private bool aboutTabActive;

        private readonly INavigationManager navigationManager;
        private readonly IStringLocalizer<CommonStrings> localizer;

        public SettingsDetailViewModel(INavigationManager navigationManager, IStringLocalizer<CommonStrings> localizer)
        {
            this.navigationManager = navigationManager;
            this.localizer = localizer;
            // Every location change, whether inside the settings pages or not, rebuilds the tab
            // list through this handler.
            this.navigationManager.LocationChanged += LocationChanged;
        }

        public override void OnInitialized()
        {
            // ToList runs the iterator once, so the items capture the flag values as they are now
            // rather than when the view enumerates them.
            TabBarItems = BuildTabBarItemList().ToList();
            base.OnInitialized();
        }

        public override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await navigationManager.NavigateToAsync(navigationManager.Uri, false);
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        private void LocationChanged(object? sender, LocationChangedEventArgs e)
        {
            // These are substring checks, so "/settings/general?x=1" marks the first tab active. A
            // location outside all three sections, such as "/", clears every flag.
            settingsTabActive = e.Location.Contains("settings/general");
            updatesTabActive = e.Location.Contains("settings/updates");
            aboutTabActive = e.Location.Contains("settings/about");

            TabBarItems = BuildTabBarItemList().ToList();
        }

        private IEnumerable<ITabBarItem> BuildTabBarItemList()
        {
            yield return Impromptu.ActLike<ITabBarItem>(new
            {
                Title = localizer["Settings"],
                Active = settingsTabActive,
                OnClick = EventCallback.Factory.Create(this, NavigateToSettings)
            });

            yield return Impromptu.ActLike<ITabBarItem>(new
            {
                Title = localizer["Updates"],
                Active = updatesTabActive,
                OnClick = EventCallback.Factory.Create(this, NavigateToUpdates)
            });

            yield return Impromptu.ActLike<ITabBarItem>(new
            {
                Title = localizer["About"],
                Active = aboutTabActive,
                OnClick = EventCallback.Factory.Create(this, NavigateToAbout)
            });
        }

        private async void NavigateToSettings()
        {
            // The guard skips navigating to the section already shown.
            if (settingsTabActive) return;
            await navigationManager.NavigateToAsync("/settings/general", false);
        }

        private async void NavigateToUpdates()
        {
            if (updatesTabActive) return;
            await navigationManager.NavigateToAsync("/settings/updates", false);
        }

        private async void NavigateToAbout()
        {
            if (aboutTabActive) return;
            await navigationManager.NavigateToAsync("/settings/about", false);
        }
    }
}
