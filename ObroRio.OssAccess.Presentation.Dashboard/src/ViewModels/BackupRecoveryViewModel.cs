/*
 * Drives the backup-and-recovery dialog. ShowModal opens the modal with the backup and recovery
 * commands and keeps its reference, so either operation can close it when it finishes. Backup asks
 * the backup service for a file and hands it to a save picker. Recovery picks a file, asks for
 * confirmation, restores it, and then reloads configuration, reapplies the culture and refreshes
 * navigation. Failures in either operation are logged and reported through the notification
 * service instead of propagating.
 */
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using ObroRio.OssAccess.Core.Culture;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Infrastructure;
using ObroRio.OssAccess.Infrastructure.Adapters;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using System;
using System.Threading.Tasks;

namespace ObroRio.OssAccess.Presentation.Dashboard.ViewModels;

public class BackupRecoveryViewModel : ViewModel, IViewDispose
{
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly ILogger<BackupRecoveryViewModel> logger;
    private readonly IModalService modalService;
    private readonly IBackupService backupService;
    private readonly INotificationMessageService messageService;
    private readonly IFileSavePickerAdapter fileSavePicker;
    private readonly IFilePickerAdapter filePicker;
    private readonly INavigationManager navigationManager;
    private readonly IConfiguration configuration;
    private readonly ICultureManager cultureManager;

    /// <summary>
    /// Set only by ShowModal, so it stays null if the commands run without the modal, and the Close
    /// calls are then skipped.
    /// </summary>
    private IModalReference? modalReference;
    /// <summary>
    /// Used both in the suggested save file name and in the open picker's filter, so a backup saved
    /// here is the kind of file the recovery picker offers.
    /// </summary>
    private readonly string backupExtension = ".bak";

    public BackupRecoveryViewModel(
        IStringLocalizer<CommonStrings> localizer,
        ILogger<BackupRecoveryViewModel> logger,
        IModalService modalService,
        IBackupService backupService,
        INotificationMessageService messageService,
        IFileSavePickerAdapter fileSavePicker,
        IFilePickerAdapter filePicker,
        INavigationManager navigationManager,
        IConfiguration configuration,
        ICultureManager cultureManager)
    {
        this.localizer = localizer;
        this.logger = logger;
        this.modalService = modalService;
        this.backupService = backupService;
        this.messageService = messageService;
        this.fileSavePicker = fileSavePicker;
        this.filePicker = filePicker;
        this.navigationManager = navigationManager;
        this.configuration = configuration;
        this.cultureManager = cultureManager;

        ShowModalCommand = new DelegateCommand(ShowModal);
        BackupCommand = new DelegateCommand(BackupAsync);
        RecoveryCommand = new DelegateCommand(RecoveryAsync);
    }

    public DelegateCommand ShowModalCommand { get; }
    
    public DelegateCommand BackupCommand { get; }

    public DelegateCommand RecoveryCommand { get; }

    public void OnViewDispose()
    {
    }

    private void ShowModal()
    {
        modalReference = modalService.ShowBackupRecovery(BackupCommand, RecoveryCommand);
    }

    private async void BackupAsync()
    {
        try
        {
            var backupFile = await backupService.CreateBackupAsync();

            // The suggested name carries a yyMMddHHmm timestamp (two-digit year down to minutes)
            // followed by the backup extension. A false result means the save did not go ahead, so
            // no message is shown and the modal stays open.
            var proceedSave = await fileSavePicker.PickSaveFileAsync(fileName: $"SEA-OSS_{DateTime.Now.ToString("yyMMddHHmm")}{backupExtension}", backupFile);

            if (proceedSave)
            {
                await messageService.SuccessAsync(localizer["BackupSuccess"]);
                modalReference?.Close();
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to create Backup");
            await messageService.ErrorAsync(localizer["BackupError"]);
        }
    }

    private async void RecoveryAsync()
    {
        try
        {
            var recoveryFile = await filePicker.PickFileAsync(allowedFileExtenstions: new[] { backupExtension });

            // A default result means no file was chosen, and the method ends silently.
            if (recoveryFile != default)
            {
                var confirmation = await modalService.ShowConfirmation("Warning", "RecoveryWarning", "Proceed");

                // Only an explicit cancel stops the restore; a null confirmation result falls
                // through and the restore proceeds.
                if (confirmation?.Cancelled == true)
                {
                    return;
                }

                await backupService.RestoreBackupAsync(recoveryFile);

                ResetApplicationAsync();

                // The success message is scheduled for two seconds after the reset and is not
                // awaited, so the method returns before the message appears.
                Task.Delay(2000).ContinueWith(async a =>
                {
                    await messageService.SuccessAsync(localizer["RestoreSuccess"]);
                });
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"Failed to restore Backup");
            await messageService.ErrorAsync(localizer["RestoreError"]);
        }
    }

    private void ResetApplicationAsync()
    {
        // Configuration is reloaded only when the injected instance is a configuration root;
        // otherwise this step is skipped and the rest of the reset still runs.
        if (configuration is IConfigurationRoot configRoot)
        {
            configRoot.Reload();
        }

        cultureManager.ApplyCurrentCulture();

        modalReference?.Close();

        navigationManager.Refresh();
    }
}
