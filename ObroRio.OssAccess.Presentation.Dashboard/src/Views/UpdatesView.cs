/*
 * Renders the updates panel from UpdatesViewModel. The Updates component receives the release note
 * link and the update count, and its child content is a description list of the release notes. All
 * three values come through Bind on the view model's properties.
 */
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Dashboard.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;
using ObroRio.OssAccess.UI.Duotones.Organism;
using System.Collections.Generic;

namespace ObroRio.OssAccess.Presentation.Dashboard.Views;

public class UpdatesView : MvvmViewBase<UpdatesViewModel>
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Updates>(0);
        __builder.AddComponentParameter(1, "ReleaseNoteUrl", (string?)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.Bind<string>(a => a.ReleaseNoteUrl))));
        __builder.AddComponentParameter(2, "UpdateCount", (int)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(this.Bind<int>(a => a.UpdateCount))));
        // The description list is passed as ChildContent, so the Updates component decides where
        // inside it the release notes appear.
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<DescriptionList>(4);
            // The bound ReleaseNotes sequence of DescriptionListItem is cast to the interface
            // sequence type the list's DataSource expects, and the list is always drawn inverted.
            __builder2.AddComponentParameter(5, "DataSource", (IEnumerable<IDescriptionListItem<IDescriptionListItemValue>>?)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<IEnumerable<IDescriptionListItem<IDescriptionListItemValue>>>((IEnumerable<IDescriptionListItem<IDescriptionListItemValue>>?)(this.Bind<IEnumerable<DescriptionListItem>>(a => a.ReleaseNotes)))));
            __builder2.AddComponentParameter(6, "Inverted", (bool)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
