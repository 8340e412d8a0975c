/*
 * Renders the News component, feeding its Items parameter from the view model's NewsItems through
 * Bind, so the list follows what NewsViewModel loads and stays null until loading succeeds.
 */
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Presentation.Dashboard.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Organism;
using System.Collections.Generic;

namespace ObroRio.OssAccess.Presentation.Dashboard.Views;

public class NewsView : MvvmComponentBase<NewsViewModel>
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<News>(0);
        __builder.AddComponentParameter(1, "Items", (IEnumerable<INewsItem>?)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<IEnumerable<INewsItem>>(this.Bind<IEnumerable<INewsItem>>(a => a.NewsItems))));
        __builder.CloseComponent();
    }
}
