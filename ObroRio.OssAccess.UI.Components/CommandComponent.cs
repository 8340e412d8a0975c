using System.Windows.Input;
using Microsoft.AspNetCore.Components;

namespace ObroRio.OssAccess.UI.Components;

/// <summary>
/// Base of the components bound to a command: they are disabled when Disabled is set or the command
/// cannot execute with Parameter, and re-render when the command's CanExecute changes.
/// </summary>
public abstract class CommandComponent : ComponentBase, IDisposable
{
    private ICommand observedCommand;

    [Parameter]
    public ICommand Command { get; set; }

    /// <summary>
    /// Handed to the command's CanExecute and Execute.
    /// </summary>
    [Parameter]
    public object Parameter { get; set; }

    [Parameter]
    public bool? Disabled { get; set; }

    public bool IsDisabled => Disabled == true || (Command != null && !Command.CanExecute(Parameter));

    protected override void OnParametersSet()
    {
        if (observedCommand != Command)
        {
            if (observedCommand != null)
                observedCommand.CanExecuteChanged -= OnCanExecuteChanged;
            observedCommand = Command;
            if (observedCommand != null)
                observedCommand.CanExecuteChanged += OnCanExecuteChanged;
        }

        base.OnParametersSet();
    }

    public void Execute()
    {
        if (!IsDisabled)
            Command?.Execute(Parameter);
    }

    private void OnCanExecuteChanged(object sender, EventArgs e) => _ = InvokeAsync(StateHasChanged);

    public virtual void Dispose()
    {
        if (observedCommand != null)
            observedCommand.CanExecuteChanged -= OnCanExecuteChanged;
    }
}
