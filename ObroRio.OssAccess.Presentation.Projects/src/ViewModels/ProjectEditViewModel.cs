/*
 * Loads a stored project into an editable form, then writes the edited values back and optionally
 * re-imports its host system file. The edit flow has three steps. OnInitializedAsync fetches the
 * peripheral before base initialization runs. LoadEditFormData copies the project and the
 * peripheral's launch data into a ProjectFormProperties instance. OnValidSubmit saves the form,
 * resolves duplicate active projects and asks whether a changed host system file should be
 * imported. A successful submit shows a notification and publishes a DataChangedEvent for the
 * edited project.
 */
using System.Collections.Immutable;
using System.IO;
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

public class ProjectEditViewModel(IPeripheralService peripheralService, IProjectService projectService,
    IHostSystemManager hostSystemManager, IStringLocalizer<CommonStrings> localizer,
    INavigationManager navigationManager, IModalService modalService, IEventAggregator eventAggregator,
    ILogger<ProjectAddViewModel> logger, INotificationMessageService notificationMessageService,
    ISettingsService settingsService)
    : FormViewModel<ProjectFormProperties>(eventAggregator, navigationManager, notificationMessageService, logger),
        IViewDispose
{
    /// <summary>
    /// Set by LoadEditFormData and then changed and saved by OnValidSubmit; while it is null, a
    /// submit only defers to the base handling.
    /// </summary>
    private Project? project;
    private Peripheral? peripheral;

    [Parameter] public int? ProjectId { get; set; }

    public override string FormTitle => localizer["EditProject"];

    public override string SubmitText => localizer["Change"];

    public override string[] ImportFileExtensions => new[] {".xml"};

    public override async Task OnInitializedAsync()
    {
        // Fetched before base initialization so that it is already set when the form data is
        // built; if it stays null, LaunchDataList becomes an empty sequence.
        peripheral = await peripheralService.GetPeripheral(true);
        await base.OnInitializedAsync();
    }

    public override async void OnValidSubmit()
    {
        // Nothing is saved when no project was loaded or the form has no pending edits.
        if (project == null || !FormHasPendingEdits)
        {
            base.OnValidSubmit();
            return;
        }

        // Stays null when no new image was chosen; if loading the file fails, the error is logged
        // and shown, and the method returns before the project is touched.
        byte[]? imageData = null;
        if (Data.ImageFileInfo != null)
        {
            try
            {
                imageData = await Data.ImageFileInfo.LoadFileData();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, localizer["StoreProjectImageException"]);
                await notificationMessageService.ErrorAsync(localizer["StoreProjectImageException"]);
                return;
            }
        }

        try
        {
            /* Aktualisiere Properties und Daten des Projekts . */
            var currentHostSystemFile = project.HostSystemFilePath;
            // This is worked out before project.Update receives ImportFilePath, because the stored
            // path is the comparison base. For example, a stored "a.xml" with the form value
            // "b.xml" gives true, while a blank or whitespace-only value gives false.
            var importHostSystemFile = !string.IsNullOrEmpty(Data.ImportFilePath?.Trim()) &&
                                       project.HostSystemFilePath != Data.ImportFilePath;
            // In Legic mode the stamp fields are written; in every other mode the Aid and
            // DesFireKey are written instead.
            var applicationMode = settingsService.Get().ApplicationMode;
            if (applicationMode == MediumTechnology.Legic)
                project.Update(Data.Title, Data.Stamp, Data.StampLength, Data.MinStampLength, Data.Location,
                    Data.Remark,
                    Data.ImportFilePath);
            else
                project.Update(Data.Title, Data.Aid, Data.DesFireKey, Data.Location, Data.Remark, Data.ImportFilePath);
            // The update is persisted together with the newly loaded image bytes, which are null
            // when no image was chosen.
            projectService.Update(project, Data.ImageFileInfo.GetContentType(), imageData);
            // If an equal project is already active, the user is told and this project is saved
            // but switched to inactive.
            if (project.Active && projectService.EqualActiveProjectsExists(project))
            {
                await modalService.ShowConfirmation("MultipleActiveProjects", "MultipleActiveProjectsDescription", "Ok");
                projectService.SetActive(project.Id, false);
            }

            /* Prüfe ob eine neue Host-System Datei importiert werden soll */
            if (importHostSystemFile)
                if ((await modalService.ShowConfirmation(
                            localizer["ImportHostSystemFile"], localizer["ImportHostSystemFileDescription"],
                            "Import", "NotImport", "danger"))?.Cancelled == false)
                    try
                    {
                        // Opens the path now stored on the project, which is the newly chosen
                        // file. On failure the project update is already saved, but no success
                        // message or event follows.
                        await using var stream =
                            new FileStream(project.HostSystemFilePath, FileMode.Open);

                        await hostSystemManager.ImportAsync(stream, project.Id);
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, localizer["ImportHostSystemFileException"]);
                        await notificationMessageService.ErrorAsync(localizer["ImportHostSystemFileException"]);
                        return;
                    }
                else
                {
                    /* Host-System soll nicht importiert werden. => Speicherung aus der Datenbank holen */
                    project.Update(null, null, null, null, null, null, currentHostSystemFile);
                    // When the import is declined, the previous host system path captured above is
                    // restored and saved again.
                    projectService.Update(project);
                }

            // ProjectId.GetValueOrDefault() yields 0 when no id was supplied.
            await notificationMessageService.SuccessAsync(localizer["ProjectEditSuccess", project.Name]);
            /* DataChanged-Event initiieren */
            eventAggregator.GetEvent<DataChangedEvent>()
                .Publish(new DataChangedEventArgs(DataChangedType.ProjectChanged,
                    ProjectId.GetValueOrDefault()));
            base.OnValidSubmit();
        }
        catch (ServiceException ex)
        {
            logger.LogError(ex, localizer["StoreProjectException"]);
            // A ServiceException shows its own message; any other exception shows the generic
            // localized text.
            await notificationMessageService.ErrorAsync(ex.Message);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, localizer["StoreProjectException"]);
            await notificationMessageService.ErrorAsync(localizer["StoreProjectException"]);
        }
    }

    public void OnViewDispose()
    {
    }

    protected override ProjectFormProperties LoadEditFormData()
    {
        // The project must belong to the current application mode; otherwise an
        // InvalidOperationException is thrown, so the form never shows fields from the wrong
        // technology.
        project = projectService.Get(ProjectId, false);
        if (project.Mode != settingsService.Get().ApplicationMode)
            throw new InvalidOperationException("Project mode does not match the application mode");
        // ImageFileInfo is left unset, so a submit only uploads an image chosen during this edit.
        // Stamp is assigned before MinStampLength, so the loaded minimum overrides the reset done
        // by the Stamp setter.
        return new ProjectFormProperties
        {
            Title = project.Name,
            Location = project.Location,
            Remark = project.Remark,
            Stamp = project.Stamp,
            StampLength = project.StampLength,
            MinStampLength = project.MinStampLength,
            Image = project.Image,
            LaunchDataList = peripheral?.LegicLaunchData ?? Enumerable.Empty<LegicLaunchData>(),
            ImportFilePath = project.HostSystemFilePath,
            Aid = project.Aid,
            DesFireKey = project.DesFireKey
        };
    }
}

/// <summary>
/// Holds the form's bindable fields, stored through the base ViewModel's GetValue and SetValue.
/// </summary>
public class ProjectFormProperties : ViewModel
{
    public string? Title
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public string? Stamp
    {
        get => GetValue<string>();
        set
        {
            // Every assignment upper-cases the value, so "ab12" is stored as "AB12", and resets
            // MinStampLength to 1.
            SetValue(value?.ToUpper());
            MinStampLength = 1;
        }
    }

    public IEnumerable<LegicLaunchData>? LaunchDataList
    {
        get => GetValue<IEnumerable<LegicLaunchData>>();
        set => SetValue(value);
    }

    public int StampLength
    {
        get => GetValue<int>();
        set => SetValue(value);
    }

    public int MinStampLength
    {
        get => GetValue<int>();
        set => SetValue(value);
    }

    public string? Location
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public string? Remark
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public Image? Image
    {
        get => GetValue<Image>();
        set => SetValue(value);
    }

    public FileInfo? ImageFileInfo
    {
        get => GetValue<FileInfo>();
        set => SetValue(value);
    }

    public string? ImageFilePath
    {
        get => ImageFileInfo?.FullName;
        // Acts as a path view over ImageFileInfo; a null or empty path clears the file.
        set => ImageFileInfo = string.IsNullOrEmpty(value) ? null : new FileInfo(value);
    }

    public string? ImportFilePath
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    
    /// <summary>
    /// Offizielle DESFire Anwendungskennung
    /// </summary>
    public string? Aid
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    /// <summary>
    /// DES-Fire Entschlüsselungskey
    /// </summary>
    public string? DesFireKey
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
}
