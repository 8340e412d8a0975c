/*
 * Holds four Prism composite commands in one class and exposes them through the four interfaces it
 * implements. When one instance is handed out under several of these interfaces, forms that depend
 * on different interfaces register with, and execute, the same command objects.
 */
using Prism.Commands;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using System.ComponentModel.Design.Serialization;

namespace ObroRio.OssAccess.Presentation.Projects.Commands;

public class ComponentApplicationCommands :
    IComponentApplicationCommands,
    IComponentEditFormApplicationCommands,
    IEditFormApplicationCommands,
    IComponentDescriptionEditFormApplicationCommands
{
    public CompositeCommand EditCommand { get; } = new();

    public CompositeCommand SubmitCommand { get; } = new();

    public CompositeCommand ResetCommand { get; } = new();

    /// <summary>
    /// Reached only through IComponentApplicationCommands; the edit-form interfaces do not expose
    /// it.
    /// </summary>
    public CompositeCommand ShowFilterView { get; } = new();
}

/// <summary>
/// Groups the edit, submit and reset commands that both form-specific interfaces below inherit
/// without adding members.
/// </summary>
public interface IEditFormApplicationCommands
{
    public CompositeCommand EditCommand { get; }

    public CompositeCommand SubmitCommand { get; }

    public CompositeCommand ResetCommand { get; }
}

public interface IComponentApplicationCommands
{
    public CompositeCommand ShowFilterView { get; }
}

/// <summary>
/// The edit commands of the component detail and synchronisation forms.
/// </summary>
public interface IComponentEditFormApplicationCommands : IEditFormApplicationCommands
{
}

/// <summary>
/// The edit commands of the component description form.
/// </summary>
public interface IComponentDescriptionEditFormApplicationCommands : IEditFormApplicationCommands
{
}
