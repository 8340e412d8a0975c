/*
 * Renders one button per service action that the data context allows. Emergency open and close
 * each depend on their own flag, while demount and battery change appear together behind
 * ShowOdkActions. Each button calls the matching Task-returning method of the context when
 * clicked, and with no context nothing at all is rendered.
 */
using Microsoft.AspNetCore.Components.Rendering;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.UI.Duotones.Organism;

/// <summary>
/// The service actions on a connected component and which of them it offers.
/// </summary>
public interface IServiceFunctions
{
    bool ShowEmergencyOpenAction { get; }

    bool ShowEmergencyCloseAction { get; }

    bool ShowOdkActions { get; }

    Task EmergencyOpen();

    Task EmergencyClose();

    Task Demount();

    Task BatteryChange();
}

/// <summary>
/// A button for each service action the component offers.
/// </summary>
public class ServiceFunctions : ComponentBase
{
    [Parameter]
    public IServiceFunctions? DataContext { get; set; }

    [Inject]
    private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (DataContext == null)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "service-functions");
        if (DataContext.ShowEmergencyOpenAction)
            AddButton(builder, 2, "EmergencyOpen", Icons.Initialize, DataContext.EmergencyOpen);
        if (DataContext.ShowEmergencyCloseAction)
            AddButton(builder, 3, "EmergencyClose", Icons.Close, DataContext.EmergencyClose);
        if (DataContext.ShowOdkActions)
        {
            AddButton(builder, 4, "Demount", Icons.Disassembly, DataContext.Demount);
            AddButton(builder, 5, "BatteryChange", Icons.BatteryChange, DataContext.BatteryChange);
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Adds one Button with the localized text of key, the given icon and the action. The sequence
    /// number opens a region, so each call site keeps its own place in the diff.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, string key, string icon, Func<Task> action)
    {
        // Inside the region the sequence numbers restart at 0, so all four calls can use the same
        // numbers 0 to 4 without colliding.
        builder.OpenRegion(sequence);
        builder.OpenComponent<Button>(0);
        builder.AddAttribute(1, "Class", "icon-text secondary");
        builder.AddAttribute(2, "Icon", icon);
        builder.AddAttribute(3, "Text", (string)localizer[key]);
        builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, action));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
