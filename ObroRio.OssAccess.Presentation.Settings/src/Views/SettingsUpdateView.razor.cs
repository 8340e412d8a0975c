/*
 * Lets the settings update view re-render when asked by its binding context. On each parameter
 * set, the view hands the context a refresh callback.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Presentation.Settings.ViewModels;

namespace ObroRio.OssAccess.Presentation.Settings.Views;

public partial class SettingsUpdateView
{
#pragma warning disable CS8618
    [Inject] private IStringLocalizer<Localization.Strings.CommonStrings> localizer { get; set; } = default!;

#pragma warning restore CS8618
    protected override void OnParametersSet()
    {
        // This is reassigned on every parameter set, so a newly supplied BindingContext also gets
        // the callback.
        BindingContext.RefreshView = Refresh;
        base.OnParametersSet();
    }

    void Refresh()
    {
        // InvokeAsync runs StateHasChanged on the component's dispatcher, so the callback may be
        // raised from any thread.
        InvokeAsync(StateHasChanged);
    }
}
