/*
 * Decides whether the application has an update and installs it, choosing between a winget-based
 * source and the Microsoft Store adapter. Every public method first asks the winget adapter
 * whether the app is a winget installation and routes to that adapter or to the Store. When the
 * remote check fails, the update check falls back to comparing the installed product version with
 * the latest local release note. Update shows a progress modal and an error confirmation through
 * the modal service, with localized texts.
 */
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Entities.Update;
using ObroRio.OssAccess.Infrastructure.Adapters;
using Blazored.Modal;
using Blazored.Modal.Services;
using ObroRio.OssAccess.Localization.Strings;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ObroRio.OssAccess.UI.Duotones;
using System.Diagnostics;

namespace ObroRio.OssAccess.ApplicationUpdate
{
    public class ApplicationUpdateManager(
        IMicrosoftStoreAdapter microsoftStore,
        IWingetAdapter wingetAdapter,
        IEventAggregator eventAggregator,
        IUpdateService updateService,
        IModalService modalService,
        IStringLocalizer<CommonStrings> localizer,
        ILogger<ApplicationUpdateManager> logger) : IApplicationUpdateManager
    {
        public ApplicationVersion CurrentVersion { get; private set; } = ApplicationVersion.Parse(FileVersionInfo
            .GetVersionInfo(Assembly.GetEntryAssembly()?.Location ?? string.Empty)
            .ProductVersion ?? "0.0.0.0");

        /// <summary>
        /// Checks whether a new application version is offered.
        /// </summary>
        /// <returns>True if an update is offered, otherwise false.</returns>
        public async Task<bool> HasUpdate()
        {
            try
            {
                // Winget is asked first, so an app it reports as a winget installation is never
                // checked against the Store.
                if (await wingetAdapter.IsWingetApplication())
                {
                    return await wingetAdapter.HasUpdate();
                }

                return await microsoftStore.HasUpdate();
            }
            catch (Exception e)
            {
                // Any exception from either remote check is swallowed here and control falls
                // through to the release note comparison below.
                logger.LogWarning(e, "Checking for remote update failed. Fall-back to local release notes.");
            }

            // Fall-back to local release notes
            ReleaseNoteEntry? releaseNote = updateService.GetLatestReleaseNote("OSSAccess");

            // Without a release note there is nothing to compare, so no update is reported.
            if (releaseNote == null)
            {
                logger.LogWarning("Failed to read latest release note for OSSAccess.");
                return false;
            }

            try
            {
                return CurrentVersion < ApplicationVersion.Parse(releaseNote.Version);
            }
            catch (Exception e)
            {
                // An unparsable release note version is logged and treated as no update.
                logger.LogWarning(e, "Failed to parse version number from release notes");
            }

            return false;
        }

        /// <summary>
        /// Checks whether a mandatory update is offered.
        /// </summary>
        /// <returns>True if a mandatory update is offered, otherwise false.</returns>
        public async Task<bool> HasMandatoryUpdate()
        {
            // Winget installations are never asked for mandatory updates and always yield false.
            if (!await wingetAdapter.IsWingetApplication())
            {
                try
                {
                    return await microsoftStore.HasMandatoryUpdate();
                }
                catch (Exception e)
                {
                    // A failing Store query is logged and reported as no mandatory update.
                    logger.LogWarning(e, "Checking for mandatory updates from Microsoft Store failed");
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the application and installs offered updates.
        /// </summary>
        public async Task Update()
        {
            IModalReference? progressModal = null;
            var errorMessage = localizer["AppUpdateError"];

            try
            {
                // Opened before the source is chosen and closed only after the error confirmation
                // at the end of the method.
                progressModal = modalService.ShowApplicationUpdateProgress();

                if (await wingetAdapter.IsWingetApplication())
                {
                    // The restart prompt and process termination run only when the winget adapter
                    // returns true.
                    if (await wingetAdapter.DownloadAndInstallUpdatesAsync())
                    {
                        await modalService.ShowConfirmation(localizer["AppUpdateRestartTitle"],
                            localizer["AppUpdateRestartContent"],
                            "Proceed");
                        // Ends the running process once the user confirms the restart dialog.
                        Process.GetCurrentProcess().Kill();
                    }
                }
                else
                {
                    await microsoftStore.DownloadAndInstallUpdatesAsync();
                }
            }
            catch (Win32Exception e)
            {
                logger.LogError(e, "Exception during winget update.");
                // Win32 failures get a dedicated message that includes the native error code.
                errorMessage = localizer["AppUpdateErrorWinget", e.NativeErrorCode];
            }
            catch
            {
                // Any other exception keeps the generic error text.
                errorMessage = localizer["AppUpdateError"];
            }

            logger.LogError("Update failed");
            await modalService.ShowConfirmation(localizer["AppUpdateErrorTitle"], errorMessage,
                "Proceed");
            progressModal?.Close();
        }
    }
}
