/*
 * A search page in the Duotones layout that publishes its SearchString parameter, which may be
 * null, on GlobalSearchEvent when the component initializes.
 */
using Autofac;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.GlobalSearch.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using ObroRio.OssAccess.UI.Duotones.Layouts;
using ObroRio.OssAccess.UI.Duotones.Organism;

namespace ObroRio.OssAccess.Presentation.GlobalSearch.Views;
[Layout(typeof(DuotonesLayout))]
public partial class GlobalSearchView: MvvmViewBase<GlobalSearchViewModel> {
    [Parameter]
    public string? SearchString { get; set; }
    [Inject]
    private IEventAggregator eventAggregator { get; set; }
    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; }

    /// <summary>
    /// OnInitialized runs once per component instance, so a later SearchString change on the same
    /// instance is not published again.
    /// </summary>
    protected override void OnInitialized() {
        eventAggregator.GetEvent<GlobalSearchEvent>()
            .Publish(SearchString);
        base.OnInitialized();
    }

    /// <summary>
    /// A project result is expandable only with one or more sites; zero sites returns false.
    /// </summary>
    private bool ShouldExpand(SearchResultProjectModel projectResult) {
        return projectResult.Sites.Count > 0;
    }
}
