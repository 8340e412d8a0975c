/*
 * Form view model for creating a project. It presets the form with the peripheral's launch data.
 * On a valid submit it builds a project, stores it with an optional image, then imports host
 * system data from an .xml file, imports project content from an .sod file, or adds one initial
 * site. Choosing an .sod file as the import path also fills the form fields from that file through
 * OnPropertyChanged. Failures are logged and shown as notifications, and a failed import deletes
 * the project that was just added.
 */
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Infrastructure;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels
{
    public class ProjectAddViewModel : FormViewModel<ProjectFormProperties>, IViewDispose
    {
        private readonly IPeripheralService peripheralService;
        private readonly IProjectService projectService;
        private readonly ISiteService siteService;
        private readonly IHostSystemManager hostSystemManager;
        private readonly IStringLocalizer<CommonStrings> localizer;
        private readonly ILogger<ProjectAddViewModel> logger;
        private readonly INotificationMessageService notificationMessageService;
        private readonly IProjectExportService projectExportService;
        private readonly ISettingsService settingService;
        /// <summary>
        /// Null until OnInitializedAsync has loaded it; LoadEditFormData then falls back to an
        /// empty launch data list.
        /// </summary>
        private Peripheral? peripheral;

        public ProjectAddViewModel(
            IEventAggregator eventAggregator,
            IPeripheralService peripheralService,
            IProjectService projectService,
            ISiteService siteService,
            IHostSystemManager hostSystemManager,
            IStringLocalizer<CommonStrings> localizer,
            INavigationManager navigationManager,
            ILogger<ProjectAddViewModel> logger,
            INotificationMessageService notificationMessageService,
            IProjectExportService projectExportService,
            ISettingsService settingService)
            : base(eventAggregator, navigationManager, notificationMessageService, logger)
        {
            this.peripheralService = peripheralService;
            this.projectService = projectService;
            this.siteService = siteService;
            this.hostSystemManager = hostSystemManager;
            this.localizer = localizer;
            this.logger = logger;
            this.notificationMessageService = notificationMessageService;
            this.projectExportService = projectExportService;
            this.settingService = settingService;
        }

        public override string FormTitle => localizer["CreateNewProject"];
        public override string SubmitText => localizer["Create"];

        public override async Task OnInitializedAsync()
        {
            peripheral = await peripheralService.GetPeripheral(true);
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// async void, so the caller gets no task and cannot observe failures; each failure is
        /// caught, logged and notified inside this method instead.
        /// </summary>
        public override async void OnValidSubmit()
        {
            byte[]? imageData = null;
            // An image that cannot be read ends the submit before any project is created, so
            // nothing has to be rolled back.
            if (Data.ImageFileInfo != null)
            {
                try
                {
                    imageData = await Data.ImageFileInfo.LoadFileData();
                }
                catch (Exception e)
                {
                    logger.LogError(e, localizer[$"StoreProjectImageException"]);
                    await notificationMessageService.ErrorAsync(localizer[$"StoreProjectImageException"]);
                    return;
                }
            }

            string? importFilePath = null;
            // Only an .xml path is stored on the project itself. Path.GetExtension returns null
            // for a null path, so a missing path also leaves importFilePath null; for example
            // Host.XML gives .xml and is kept, while project.sod is not.
            if (Path.GetExtension(Data.ImportFilePath)?.ToLower() == ".xml")
            {
                importFilePath = Data.ImportFilePath;
            }

            // The application mode picks the overload: Legic projects are built from stamp, stamp
            // length and minimum stamp length, other modes from AID and DESFire key. The !
            // operators only silence null warnings and check nothing.
            var project = settingService.Get().ApplicationMode == MediumTechnology.Legic
                ? Project.Create(Data.Title, Data.Stamp!, Data.StampLength!, Data.MinStampLength!, Data.Location, Data.Remark, importFilePath)
                : Project.Create(Data.Title, Data.Aid!, Data.DesFireKey!, Data.Location, Data.Remark, importFilePath);
            try
            {
                // The project is stored before any import, because both import branches work on
                // the stored project or its Id.
                projectService.Add(project, Data.ImageFileInfo!.GetContentType(), imageData);

                // add initial site or import host system data
                if (!string.IsNullOrEmpty(Data.ImportFilePath?.Trim()))
                {
                    // Extensions are compared in lowercase, so .XML and .Sod are handled like .xml
                    // and .sod.
                    var importFile = new FileInfo(Data.ImportFilePath);

                    if (importFile.Extension.ToLower() == ".xml")
                    {
                        try
                        {
                            await using var stream = new FileStream(Data.ImportFilePath, FileMode.Open);
                            // The stream is disposed when this try block ends, whether the import
                            // succeeds or throws.
                            await hostSystemManager.ImportAsync(stream, project.Id);
                        }
                        catch (Exception e)
                        {
                            // Deletes the project just added so a failed import leaves no empty
                            // project behind; return skips the success message and the base
                            // submit.
                            projectService.Delete(project.Id);
                            logger.LogError(e, localizer[$"ImportHostSystemFileException"]);
                            await notificationMessageService.ErrorAsync(localizer[$"ImportHostSystemFileException"]);
                            return;
                        }
                    }
                    else if (importFile.Extension.ToLower() == ".sod")
                    {
                        try
                        {
                            // Imports the .sod content into the project already stored, not into
                            // the form values.
                            await projectExportService.ImportToProject(importFile, project);
                        }
                        catch (Exception e)
                        {
                            projectService.Delete(project.Id);
                            logger.LogError(e, localizer[$"ImportError"]);
                            await notificationMessageService.ErrorAsync(localizer[$"ImportError"]);
                            return;
                        }
                    }
                    else
                    {
                        // Any other extension throws a bare Exception that the outer catch reports
                        // with the generic store message.
                        throw new Exception();
                    }
                }
                else
                {
                    // add initial site
                    siteService.Add(project.Id, Site.Create(ossSiteId: 1, project.Name));
                }

                // Reached only after storing and any import succeeded; the title is passed as the
                // argument of the localized success message, and the base submit runs last.
                await notificationMessageService.SuccessAsync(localizer["ProjectAddSuccess", Data.Title]);
                base.OnValidSubmit();
            }
            catch (ServiceException e)
            {
                // For a ServiceException its own message is shown; other exceptions below get the
                // generic localized text.
                logger.LogError(e, localizer[$"StoreProjectException"]);
                await notificationMessageService.ErrorAsync(e.Message);
            }
            catch (Exception e)
            {
                logger.LogError(e, localizer[$"StoreProjectException"]);
                await notificationMessageService.ErrorAsync(localizer[$"StoreProjectException"]);
            }
        }

        public void OnViewDispose()
        {
        }

        /// <summary>
        /// Starts a new form whose only preset is the peripheral's Legic launch data, or an empty
        /// list when no peripheral was loaded.
        /// </summary>
        protected override ProjectFormProperties? LoadEditFormData()
        {
            return new ProjectFormProperties()
            {
                LaunchDataList = peripheral?.LegicLaunchData ?? Enumerable.Empty<LegicLaunchData>()
            };
        }

        /// <summary>
        /// async void: the first await returns control to the caller, so base.OnPropertyChanged
        /// below runs only after the .sod read has finished or failed.
        /// </summary>
        protected override async void OnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Data.ImportFilePath))
            {
                if (!string.IsNullOrEmpty(Data.ImportFilePath?.Trim()))
                {
                    var importFile = new FileInfo(Data.ImportFilePath);

                    if (importFile.Extension.ToLower() == ".sod")
                    {
                        try
                        {
                            // Reads project data from the file without storing anything; the
                            // values only prefill the form, and the real import happens on submit.
                            var project = await projectExportService.ImportProjectData(importFile);
                            Data.Title = project.Name;
                            Data.Stamp = project.Stamp;
                            Data.Aid = project.Aid;
                            Data.DesFireKey = project.DesFireKey;
                            Data.StampLength = project.StampLength;
                            Data.Remark = project.Remark;
                            Data.Location = project.Location;

                            // When the file brings its own image, any image file picked earlier is
                            // cleared.
                            if(project.Image != null)
                            {
                                Data.ImageFileInfo = null;
                            }
                        }
                        catch (ServiceException e2)
                        {
                            logger.LogError(e2, localizer[$"ImportProjectError"]);
                            await notificationMessageService.ErrorAsync(e2.Message);
                        }
                        catch (Exception e2)
                        {
                            logger.LogError(e2, localizer[$"ImportProjectError"]);
                            await notificationMessageService.ErrorAsync(localizer[$"ImportProjectError"]);
                        }
                        // Refreshes the view after success and after failure alike, since some
                        // fields may have been set before an exception.
                        RefreshView?.Invoke();
                    }
                }
            }
            base.OnPropertyChanged(sender, e);
        }
    }
}
