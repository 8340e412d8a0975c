/*
 * Backs the general settings form. LoadEditFormData maps the stored settings into the form.
 * OnValidSubmit writes the form back, and ResetSettings replaces the settings with defaults after
 * a confirmation dialog. Both paths unregister the peripheral medium when the application mode
 * changes, then save, reload the configuration and clear the pending-edit flag before going home.
 * If any step throws, they log the error, show a notification and stay on the page. Only submit
 * applies the culture afterwards.
 */
using Blazored.Modal.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.Core.Culture;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using System.Globalization;

namespace ObroRio.OssAccess.Presentation.Settings.ViewModels;

public class SettingsGeneralViewModel : FormViewModel<SettingsFormProperties>, IViewDispose
{
    public override string FormTitle => localizer["GeneralSettings"];

    public override string SubmitText => localizer["Save"];

    public IEnumerable<CultureInfo> AvailableLanguages { get; private set; }

    private readonly ISettingsService settingsService;
    private readonly INavigationManager navigationManager;
    private readonly INotificationMessageService notificationMessageService;
    private readonly ILogger<SettingsGeneralViewModel> logger;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly IModalService modalService;
    private readonly IConfiguration configuration;
    private readonly ICultureManager cultureManager;
    private readonly IPeripheralController peripheralController;

    public SettingsGeneralViewModel(IEventAggregator eventAggregator,
        ISettingsService settingsService,
        INavigationManager navigationManager,
        INotificationMessageService notificationMessageService,
        ILogger<SettingsGeneralViewModel> logger,
        IStringLocalizer<CommonStrings> localizer,
        IModalService modalService,
        IConfiguration configuration,
        ICultureManager cultureManager,
        IPeripheralController peripheralController) : base(eventAggregator, navigationManager,
        notificationMessageService, logger)
    {
        this.settingsService = settingsService;
        this.navigationManager = navigationManager;
        this.notificationMessageService = notificationMessageService;
        this.logger = logger;
        this.localizer = localizer;
        this.modalService = modalService;
        this.configuration = configuration;
        this.cultureManager = cultureManager;
        this.peripheralController = peripheralController;

        // Select is not materialized, so each enumeration creates new CultureInfo objects, and an
        // unknown code fails only when the list is read.
        AvailableLanguages = ApplicationInformation.AvailableLanguageCodes.Select(a => new CultureInfo(a));
    }

    public void OnViewDispose() { }

    public override async void OnValidSubmit()
    {
        try
        {
            var settings = settingsService.Get();
            // The stored mode is compared with the form's mode before Update overwrites it.
            if (settings.ApplicationMode != Data.ApplicationMode)
            {
                peripheralController.UnregisterMedium();
            }
            // A null Culture passes a null culture name to Update.
            settings.Update(cultureName: Data.Culture?.Name, databaseLocation: Data.DatabaseFolder,
                mediumIdFormat: Data.MediumIdFormat, applicationMode: Data.ApplicationMode);
            settingsService.Save(settings);
            // The culture is applied only after the settings have been saved.
            cultureManager.ApplyCurrentCulture();
            UpdateConfiguration();

            // Cleared before going home, since a successful save leaves no edits pending.
            SetFormHasPendingEdits(false);
            await notificationMessageService.SuccessAsync(localizer["SettingsEditSuccess"]);
            await navigationManager.NavigateToAsync("/", false);
        }
        catch (Exception exception)
        {
            // The same localized text serves as the log message and the user notification, and the
            // exception detail goes only to the log. A failure after Save leaves the new settings
            // stored.
            logger.LogError(exception, localizer["StoreSettingsException"]);
            await notificationMessageService.ErrorAsync(localizer["StoreSettingsException"], false);
        }
    }

    public override async void OnReset()
    {
        // Discards the edits: the flag is cleared and the view leaves without saving anything.
        SetFormHasPendingEdits(false);
        await navigationManager.NavigateToAsync("/", false);
    }

    public async Task ResetSettings()
    {
        try
        {
            // A null dialog result counts as cancelled through "?? true", so only an explicit
            // non-cancelled answer goes on to the reset.
            var cancelled = (await modalService.ShowConfirmation(localizer["ResetApplicationTitle"],
                localizer["ResetApplicationDescription"],
                    secondaryName: "Cancel",
                    primaryName: "Proceed",
                    type: "danger"))
                ?.Cancelled ?? true;

            if (cancelled) return;

            var settings = settingsService.Get();
            // The previous mode is captured here because Update changes this same settings object
            // in place.
            var previousMode = settings.ApplicationMode;
            settings.Update(GeneralSettings.Create());
            if (previousMode != settings.ApplicationMode)
            {
                peripheralController.UnregisterMedium();
            }
            settingsService.Save(settings);
            UpdateConfiguration();

            SetFormHasPendingEdits(false);
            await notificationMessageService.SuccessAsync(localizer["SettingsResetSuccess"]);
            await navigationManager.NavigateToAsync("/", false);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, localizer["StoreSettingsException"]);
            await notificationMessageService.ErrorAsync(localizer["StoreSettingsException"], false);
        }
    }

    protected override SettingsFormProperties LoadEditFormData()
    {
        var settings = settingsService.Get();
        return new SettingsFormProperties()
        {
            Culture = new CultureInfo(settings.CultureName ?? ApplicationInformation.AvailableLanguageCodes.First()),
            DatabaseFolder = settings.DatabaseLocation,
            MediumIdFormat = settings.MediumIdFormat,
            ApplicationMode = settings.ApplicationMode
        };
    }

    private void UpdateConfiguration()
    {
        // Only an IConfigurationRoot can be reloaded; any other configuration implementation is
        // left unchanged.
        if (configuration is IConfigurationRoot configurationRoot)
        {
            configurationRoot.Reload();
        }
    }
}
