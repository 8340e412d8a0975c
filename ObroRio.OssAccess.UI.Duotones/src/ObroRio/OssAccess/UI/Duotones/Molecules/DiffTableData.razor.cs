/*
 * Renders one cell of a comparison table and switches between a read view and an edit slot. The
 * choice depends on TableDataType, Edit and the cascaded ShowComponentData flag. The read view
 * shows either the chips template or the value, passed through TableDataTemplate when one is set;
 * the edit view shows TableDataEditTemplate. UpdateDataAsync lets code that holds a reference to
 * the cell change its value without the parent re-rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Molecules;

public class DiffTableData : ComponentBase
{
    [Parameter]
    public bool? Source { get; set; }
    
    [Parameter]
    public bool? Target { get; set; }
    
    [Parameter]
    public string? TableDataType { get; set; }
    
    [Parameter]
    public string? TableData { get; set; }
    
    [Parameter]
    public RenderFragment<string>? TableDataTemplate { get; set; }
    
    [Parameter]
    public bool HasChips { get; set; }

    [Parameter]
    public bool Edit { get; set; }

    [Parameter]
    public RenderFragment? TableDataEditTemplate { get; set; }
    
    [Parameter]
    public RenderFragment? ChipsGroupTemplate { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    /// <summary>
    /// The value cascades from an ancestor; for any type other than "database", the read view
    /// appears only while this flag is true.
    /// </summary>
    [CascadingParameter]
    public bool ShowComponentData { get; set; }

    /// <summary>
    /// Atualiza os valores do DiffTableData
    /// </summary>
    /// <param name="data">Novo valor</param>
    public async Task UpdateDataAsync(string? data)
    {
        // TableData is assigned directly, so a later parent render that supplies TableData
        // replaces this value again.
        TableData = data;
        // InvokeAsync runs the re-render on the component's dispatcher, so this method can be
        // awaited from outside the render context.
        await InvokeAsync(StateHasChanged);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Example: Source true and Target null give "diff-table-data source " with a trailing
        // space; both null give "diff-table-data  " with two trailing spaces.
        builder.AddAttribute(1, "class", "diff-table-data " + (Source.GetValueOrDefault() ? "source" : "") + " " + (Target.GetValueOrDefault() ? "target" : ""));
        // A click anywhere on the cell is forwarded to OnClick.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "diff-table-data-inner " + (HasChips ? "chips" : ""));
        // Trace: "database" with Edit false shows the read view, while "database" with Edit true
        // skips it and shows only the edit slot below. "component" shows the read view whatever
        // Edit is, but only while ShowComponentData is true. Any other type shows it only when
        // Edit is false and ShowComponentData is true.
        if (TableDataType == "component" || !Edit)
        {
            if (TableDataType == "database" || ShowComponentData)
            {
                if (HasChips)
                {
                    builder.AddContent(5, ChipsGroupTemplate);
                }
                else
                {
                    builder.OpenElement(6, "div");
                    builder.AddAttribute(7, "class", "diff-table-data-item");
                    // With a template, the value is rendered through it; otherwise it is written
                    // as plain text.
                    if (TableDataTemplate != null)
                    {
                        builder.AddContent(8, TableDataTemplate(TableData!));
                    }
                    else
                    {
                        builder.AddContent(9, TableData);
                    }
                    builder.CloseElement();
                }
            }
        }
        // Only the "database" type ever gets the edit slot.
        if (TableDataType == "database" && Edit)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "diff-table-data-edit");
            builder.AddContent(12, TableDataEditTemplate);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }
}
