/*
 * Backs a project detail screen for the project with the current Id. It loads the project, fills
 * the title, image, status badge, header counts and description list, and offers menu actions:
 * edit, delete, import a host-system XML file, export a host-system result or full configuration,
 * and export the project. LoadData runs on the first parameter set and again whenever a
 * DataChangedEvent reports a project or site change. LocationChanged derives EditActive from the
 * URL and rebuilds the menu. currentProject is the shared state: the loaders set it, and
 * CanExportResult, EntityDelete, SetActive and ExportProject read it.
 */
using Blazored.Modal;
using Blazored.Modal.Services;
using ImpromptuInterface;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using Prism.Events;
using GalleTec.Protocols.SepProtocol.Core.Common;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Infrastructure;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.Extensions;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;
using Adapters = ObroRio.OssAccess.Infrastructure.Adapters;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels
{
    /// <summary>
    /// Passes only some dependencies to the base constructor but keeps its own field for every one,
    /// so the members below use these fields rather than anything the base exposes.
    /// </summary>
    public class ProjectDetailViewModel : DetailViewModel<Project>
    {
        private readonly IPeripheralController peripheralController;
        private readonly IPeripheralService peripheralService;
        private readonly IProjectService projectService;
        private readonly IHostSystemManager hostSystemManager;
        private readonly IStringLocalizer<CommonStrings> localizer;
        private readonly IModalService modalService;
        private readonly IEventAggregator eventAggregator;
        private readonly INavigationManager navigationManager;
        private readonly ILogger logger;
        private readonly INotificationMessageService notificationMessageService;
        private readonly Adapters.IFilePickerAdapter filePicker;
        private readonly Adapters.IFileSavePickerAdapter fileSavePicker;
        private readonly Adapters.IFolderPickerAdapter folderPicker;
        private readonly IProjectExportService projectExportService;
        private readonly ISettingsService settingsService;
        /// <summary>
        /// Stays null until a load succeeds; a later Get that throws leaves the previous value in
        /// place.
        /// </summary>
        private Project? currentProject;

        public ProjectDetailViewModel(
            IPeripheralController peripheralController,
            IPeripheralService peripheralService,
            IProjectService projectService,
            IHostSystemManager hostSystemManager,
            IStringLocalizer<CommonStrings> localizer,
            INavigationManager navigationManager,
            IModalService modalService,
            IEventAggregator eventAggregator,
            ILogger<ProjectDetailViewModel> logger,
            INotificationMessageService notificationMessageService,
            Adapters.IFilePickerAdapter filePicker,
            Adapters.IFileSavePickerAdapter fileSavePicker,
            Adapters.IFolderPickerAdapter folderPicker,
            IProjectExportService projectExportService,
            ISettingsService settingsService)
            : base(peripheralController, projectService, logger, localizer, navigationManager, notificationMessageService, filePicker)
        {
            this.peripheralController = peripheralController;
            this.peripheralService = peripheralService;
            this.projectService = projectService;
            this.hostSystemManager = hostSystemManager;
            this.localizer = localizer;
            this.navigationManager = navigationManager;
            this.modalService = modalService;
            this.eventAggregator = eventAggregator;
            this.logger = logger;
            this.notificationMessageService = notificationMessageService;
            this.filePicker = filePicker;
            this.fileSavePicker = fileSavePicker;
            this.folderPicker = folderPicker;
            this.projectExportService = projectExportService;
            this.settingsService = settingsService;

            // ThreadOption.UIThread makes DataChanged run on the UI thread; the matching
            // Unsubscribe is in Dispose(true).
            this.eventAggregator.GetEvent<DataChangedEvent>().Subscribe(this.DataChanged, ThreadOption.UIThread);
            // Can execute only while the project is inactive; the IsActive setter raises
            // CanExecuteChanged so bound controls re-check this.
            this.ActivationCommand = new DelegateCommand(this.SetActive, () => !this.IsActive);
        }

        public DelegateCommand ActivationCommand { get; private set; }

        public bool IsActive
        {
            get { return GetValue<bool>(); }
            private set
            {
                SetValue(value);
                // Raising here keeps the command's enabled state in step with every change,
                // whether it comes from LoadData or SetActive.
                this.ActivationCommand.RaiseCanExecuteChanged();
            }
        }

        public bool StatusBadgeDisabled
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public string StatusBadgeIcon
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public IEnumerable<string>? StatusBadgeToolTipContent
        {
            get { return GetValue<IEnumerable<string>>(); }
            private set { SetValue(value); }
        }

        private bool CanExportResult
        {
            // True only when a project is loaded and has a host-system file path recorded by an
            // earlier import.
            get => currentProject?.HostSystemFilePath != null;
        }

        public override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Runs on the first render only, e.g. Id 7 navigates to /site-grid/7, before the
                // base render handling.
                await navigationManager.NavigateToAsync($"/site-grid/{Id}", false);
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        public override async Task NavigateBack()
        {
            // Goes to the root route before the base's own back handling runs.
            await navigationManager.NavigateToAsync($"/", false);
            await base.NavigateBack();
        }

        protected override async Task OnParametersSetAsync(bool firstParametersSet)
        {
            if (firstParametersSet)
            {
                // Data is loaded only once here; later refreshes come through DataChanged.
                LoadData();
            }

            await base.OnParametersSetAsync(firstParametersSet);
        }

        protected override async void EntityDelete()
        {
            // Ignored while an edit or site-add form is open, or before any project has loaded.
            if(EditActive || currentProject == null) return;
            var modalResult = await modalService.ShowProjectDelete(currentProject.Id.ToString());

            // A null modal result makes this comparison false, so only an explicit non-cancelled
            // confirmation deletes.
            if (modalResult?.Cancelled == false)
            {
                try
                {
                    // Reads the project again by Id before deleting, to get the name for the
                    // success message.
                    var project = projectService.Get(Id, false, -1);
                    var projectName = project.Name;
                    projectService.Delete(Id);
                    await notificationMessageService.SuccessAsync(localizer["ProjectDeleteSuccess", projectName]);
                    await NavigateBack();
                }
                catch (ServiceException ex)
                {
                    // A ServiceException's own message is shown to the user, while any other
                    // exception below shows the generic localized text; both are logged.
                    logger.LogError(ex, localizer["DeleteProjectException"]);
                    await notificationMessageService.ErrorAsync(ex.Message, autoclose: true);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, localizer["DeleteProjectException"]);
                    await notificationMessageService.ErrorAsync(localizer["DeleteProjectException"], autoclose: true);
                }
            }
        }

        protected override async void EntityEdit()
        {
            // While an edit is open the menu entry does nothing; otherwise the new route is seen
            // by LocationChanged, which then sets EditActive.
            if (EditActive) return;

            await navigationManager.NavigateToAsync($"/project-edit/{Id}", false);
        }

        protected override void LocationChanged(object? sender, LocationChangedEventArgs e)
        {
            // EditActive comes only from the URL, e.g. ".../project-edit/7" gives true and
            // ".../site-grid/7" gives false.
            EditActive = e.Location.Contains("project-edit") || e.Location.Contains("site-add");
            // Rebuilt on each navigation because each menu item's enabled flag is captured when
            // the menu is built.
            KebabMenu = BuildKebabMenu();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The subscription is released only when managed state is being disposed.
                eventAggregator.GetEvent<DataChangedEvent>().Unsubscribe(DataChanged);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Any exception is logged and not rethrown, and the properties assigned before the throw
        /// keep their new values.
        /// </summary>
        private void LoadData()
        {
            try
            {
                currentProject = projectService.Get(Id, false, -1);
                // Item1 is passed on as the total and Item2 as the initialized count.
                var componentCountAndInitializedCount = projectService.GetComponentCountAndInitializedCount(id: Id);
                Title = currentProject.Name;
                Image = currentProject.Image;
                IsActive = currentProject.Active;
                // The badge is disabled whenever the project is inactive.
                StatusBadgeDisabled = !currentProject.Active;
                StatusBadgeIcon = currentProject.GetProjectStatusIcon(peripheralController, peripheralService);
                // ToList stores a fixed list, so later enumeration by the view does not call the
                // status lookup again.
                StatusBadgeToolTipContent =
                    currentProject.GetProjectStatusDescription(peripheralController, peripheralService).ToList();

                // The header shows the number of sites and the initialized/total component counts.
                ImageHeaderInfo = BuildImageHeaderInfoList(currentProject.Sites.Count,
                    componentCountAndInitializedCount.Item1, componentCountAndInitializedCount.Item2).ToList();
                DescriptionList = BuildDescriptionList(currentProject).ToList();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Failed to load the project detail data");
            }
        }

        private IEnumerable<DescriptionListItem> BuildDescriptionList(Project project)
        {
            // The name row is always first and the creation row is always last; each optional row
            // in between appears only when its value is non-null, so an empty string still yields
            // a row.
            yield return DynamicDescriptionConverter.SingleLine(localizer["ProjectTitleLabel"], project.Name);

            // Modification time is optional, while creation time below is always shown; both are
            // split into a "dd.MM.yyyy" date part and an "HH:mm" time part.
            if (project.ModificationDateTime != null)
            {
                yield return DynamicDescriptionConverter.Pair(localizer["ProjectModificationDateTimeLabel"],
                    project.ModificationDateTime.Value.ToString("dd.MM.yyyy"), localizer["TimeLabel"],
                    project.ModificationDateTime.Value.ToString("HH:mm"));
            }

            if (project.ProjectIdentificationCustomerChange != null)
            {
                yield return DynamicDescriptionConverter.SingleLine(localizer["ProjectIdentificationCustomerChangeLabel"],
                    project.ProjectIdentificationCustomerChange);
            }

            if (project.ProjectIdentificationCustomerId != null)
            {
                yield return DynamicDescriptionConverter.SingleLine(localizer["ProjectCustomerIdLabel"],
                    project.ProjectIdentificationCustomerId);
            }

            if (project.ProjectIdentificationCustomerDescription != null)
            {
                yield return DynamicDescriptionConverter.SingleLine(localizer["ProjectCustomerDescriptionLabel"],
                    project.ProjectIdentificationCustomerDescription);
            }

            if (project.ProjectIdentification != null)
            {
                yield return DynamicDescriptionConverter.SingleLine(localizer["ProjectIdentificationLabel"],
                    project.ProjectIdentification);
            }

            if (project.ProjectIdentificationDescription != null)
            {
                yield return DynamicDescriptionConverter.SingleLine(localizer["ProjectIdentificationDescriptionLabel"],
                    project.ProjectIdentificationDescription);
            }

            yield return DynamicDescriptionConverter.Pair(localizer["ProjectCreationDateTimeLabel"],
                project.CreationDateTime.ToString("dd.MM.yyyy"), localizer["TimeLabel"],
                project.CreationDateTime.ToString("HH:mm"));
        }

        /// <summary>
        /// Edit, delete, the host-system import and exports and the project export; all inactive
        /// while the edit or site-add form is open, the result export also without an imported
        /// host-system file.
        /// </summary>
        private IKebabMenu BuildKebabMenu()
        {
            // The array order is the menu order; the edit and delete entries call the base event
            // handlers with this instance as sender.
            return new KebabMenuModel(MenuItems: new IKebabMenu[]
            {
                new KebabMenuModel(localizer["EditProject"], !EditActive, EventCallback.Factory.Create(this, () => EditEventHandler(this, EventArgs.Empty))),
                new KebabMenuModel(localizer["ProjectDeleteTitle"], !EditActive, EventCallback.Factory.Create(this, () => DeleteEventHandler(this, EventArgs.Empty))),
                new KebabMenuModel(localizer["ImportHostSystemFile"], !EditActive, EventCallback.Factory.Create(this, ImportHostSystemFile)),
                new KebabMenuModel(localizer["ExportHostSystemFileResult"], !EditActive && CanExportResult, EventCallback.Factory.Create(this, ExportHostSystemFileResult)),
                new KebabMenuModel(localizer["ExportHostSystemFileFull"], !EditActive, EventCallback.Factory.Create(this, ExportHostSystemFileFullConfig)),
                new KebabMenuModel(localizer["ExportProject"], !EditActive, EventCallback.Factory.Create(this, ExportProject))
            });
        }

        private IEnumerable<IImageHeaderInfoItem> BuildImageHeaderInfoList(int sites, int total, int initialized)
        {
            // ActLike wraps each anonymous object as an IImageHeaderInfoItem, so no concrete item
            // class is needed.
            yield return new { Text = sites.ToString(), Icon = Icons.Site }.ActLike<IImageHeaderInfoItem>();
            // For example, 3 initialized out of 5 components shows "3/5".
            yield return new { Text = $"{initialized}/{total}", Icon = Icons.ReaderHardware }.ActLike<IImageHeaderInfoItem>();
        }

        /// <summary>
        /// This is async void, so every exception must be caught inside; it persists the active
        /// flag first and only then sets IsActive, which disables ActivationCommand.
        /// </summary>
        private async void SetActive()
        {
            try
            {
                projectService.SetActive(Id, true);
                IsActive = true;
                // Badge values are recomputed from the loaded project; without one, only IsActive
                // changes.
                if (currentProject != null)
                {
                    StatusBadgeDisabled = !currentProject.Active;
                    StatusBadgeIcon = currentProject.GetProjectStatusIcon(peripheralController, peripheralService);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, localizer["ActivateProjectException"]);
                await notificationMessageService.ErrorAsync(localizer["ActivateProjectException"], autoclose: true);
            }
        }

        private async Task ImportHostSystemFile()
        {
            // Without an Id there is no project to attach the file to.
            if (Id == null)
            {
                return;
            }

            // Only .xml files are offered; a cancelled pick returns null and ends the method.
            var fileInfo = await filePicker.PickFileAsync(".xml");
            if (fileInfo != null)
            {
                var modalResult = await modalService.ShowConfirmation(localizer["ImportHostSystemFile"],
                    localizer["ImportHostSystemFileDescription"], "Proceed", "Cancel", "danger");
                // Unlike delete, a null modal result does not stop the import; only an explicit
                // cancel does.
                if (modalResult?.Cancelled == true)
                {
                    return;
                }

                try
                {
                    // Stores the picked file's full path on the project before importing;
                    // ExportHostSystemFile reads it back as the original for the result export,
                    // and CanExportResult depends on it.
                    var project = projectService.Get(Id, false, -1);
                    project.Update(hostSystemFilePath: fileInfo.FullName);
                    projectService.Update(project);

                    // await using disposes the file stream when the method leaves this scope,
                    // after the import and the navigation.
                    await using var stream = fileInfo.OpenRead();
                    await hostSystemManager.ImportAsync(stream, Id.Value);

                    await notificationMessageService.SuccessAsync(localizer["ImportHostSystemFileSuccess"]);
                    // Navigates to this project's detail route once the import succeeds.
                    await navigationManager.NavigateToAsync($"/project-detail/{Id}", false);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, localizer["ImportHostSystemFileException"]);
                    await notificationMessageService.ErrorAsync(localizer["ImportHostSystemFileException"], autoclose: true);
                }
            }
        }

        /// <summary>
        /// Only the literal "result" selects the result branch in ExportHostSystemFile; any other
        /// string takes the full-export branch.
        /// </summary>
        private Task ExportHostSystemFileResult() => ExportHostSystemFile("result");

        private Task ExportHostSystemFileFullConfig() => ExportHostSystemFile("full");

        private async Task ExportHostSystemFile(string exportMode)
        {
            // Declared outside the try so the catch can name the version that failed; it stays
            // empty for result exports and for failures before the first full version.
            var versionName = string.Empty;
            try
            {
                // A cancelled folder pick returns null and nothing is exported.
                var path = await folderPicker.PickFolderAsync();
                if (path != null)
                {
                    // Id!.Value throws when Id is null, and the catch below reports that like any
                    // other export error.
                    var project = projectService?.Get(Id!.Value, true, -1);
                    if (project!=null)
                    {
                        if (exportMode == "result")
                        {
                            // The result export needs the originally imported file as input, so
                            // without one it returns silently.
                            if (project?.HostSystemFilePath == null)
                            {
                                // If there is no previous export file, export no result file
                                return;
                            }
                            // The name is the project name plus a yyMMddHHmm local timestamp;
                            // FileMode.Create overwrites a file of the same name.
                            await using var fsFileResult = new FileStream(Path.Combine(path,$"{project.Name}_{DateTime.Now:yyMMddHHmm}.xml"),FileMode.Create);
                            // The original imported file is opened as the input that
                            // ExportResultAsync reads alongside the project.
                            await using var fsOrg = new FileStream(project.HostSystemFilePath, FileMode.Open);
                            await hostSystemManager.ExportResultAsync(project, fsOrg, fsFileResult);

                            await notificationMessageService.SuccessAsync(
                                localizer["ExportHostSystemFileSuccess"]);
                        }
                        else
                        {
                            // The full export writes two files in turn, V1 and then V2, each with
                            // its own success message; if the second fails, the first file remains
                            // and the error names "Version 2.0".
                            versionName = "Version 1.0";
                            await using var fs1 = new FileStream(Path.Combine(path,$"{project.Name}_V1_{DateTime.Now:yyMMddHHmm}.xml"),FileMode.Create);
                            await hostSystemManager.ExportFullAsync(project, fs1, versionName);
                            await notificationMessageService.SuccessAsync(
                                localizer["ExportHostSystemFileSuccess", versionName]);
                            versionName = "Version 2.0";
                            // DateTime.Now is read again here, so if the minute changes between
                            // the two writes the V1 and V2 timestamps differ.
                            await using var fs2 = new FileStream(Path.Combine(path,$"{project.Name}_V2_{DateTime.Now:yyMMddHHmm}.xml"),FileMode.Create);
                            await hostSystemManager.ExportFullAsync(project, fs2, versionName);
                            await notificationMessageService.SuccessAsync(
                                localizer["ExportHostSystemFileSuccess", versionName]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, localizer["ExportHostSystemFileException", versionName]);
                await notificationMessageService.ErrorAsync(localizer["ExportHostSystemFileException", versionName], autoclose: true);
            }
            
        }

        /// <summary>
        /// Async void with its own catch; it builds the export content from a freshly loaded
        /// project and hands it to the save picker with a suggested name ending in ".sod".
        /// </summary>
        private async void ExportProject()
        {
            try
            {
                var exportFile = await projectExportService.Export(projectService.Get(Id, true, -1));
                
                // The success message appears only when the picker reports true; the name uses
                // currentProject, so with none loaded it starts with "_".
                if (await fileSavePicker.PickSaveFileAsync($"{currentProject?.Name}_{DateTime.Now:yyMMddHHmm}.sod", exportFile))
                {
                    await notificationMessageService.SuccessAsync(localizer["ExportSuccess"]);
                }
            }
            catch (Exception)
            {
                // Errors here are shown only as a generic notification and are not logged.
                await notificationMessageService.ErrorAsync(localizer["ExportError"], autoclose: true);
            }
        }
        
        private void DataChanged(DataChangedEventArgs args)
        {
            // Only project and site changes reload the data. Component changes leave the screen as it is.
            if (args.ChangedType is DataChangedType.ProjectChanged or DataChangedType.SiteChanged)
            {
                // This Get runs outside LoadData's try, so an exception from it reaches the event
                // publisher instead of being logged here.
                currentProject = projectService.Get(Id, false, -1);
                LoadData();
            }
        }
    }
}
