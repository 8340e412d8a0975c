/*
 * Builds a dashboard summary of available updates and recent release notes. When parameters are
 * set, it localizes the three newest release notes and asks the peripheral and application
 * services whether updates exist. Device update events published through the event aggregator keep
 * both flags current between loads. The subscription made at construction lasts until
 * OnViewDispose removes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.OssAccess.ApplicationUpdate;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Domain.Devices.Entities.Update;

namespace ObroRio.OssAccess.Presentation.Dashboard.ViewModels;

public class UpdatesViewModel : ViewModel, IViewDispose
{
    private readonly IPeripheralService                  peripheralService;
    private readonly IUpdateService                      updateService;
    private readonly IEventAggregator                    eventAggregator;
    private readonly IStringLocalizer<CommonStrings>     localizer;
    private readonly ILogger<NewsViewModel>              logger;
    private readonly IApplicationUpdateManager           applicationUpdateManager;
        
    /// <summary>
    /// These flags feed UpdateCount and change only in OnParametersSetAsync or OnDeviceUpdateEvent.
    /// </summary>
    private bool hasPeripheralUpdate;
    private bool hasApplicationUpdate;

    public UpdatesViewModel(
        IPeripheralService peripheralService,
        IUpdateService updateService,
        IEventAggregator eventAggregator,
        ILogger<NewsViewModel> logger, 
        IStringLocalizer<CommonStrings> localizer,
        IApplicationUpdateManager applicationUpdateManager)
    {
        this.peripheralService   = peripheralService;
        this.updateService       = updateService;
        this.eventAggregator     = eventAggregator;
        this.localizer           = localizer;
        this.logger              = logger;
        this.applicationUpdateManager = applicationUpdateManager;

        // ThreadOption.UIThread delivers the handler on the UI thread, where StateHasChanged is
        // called.
        eventAggregator.GetEvent<DeviceUpdateEvent>().Subscribe(OnDeviceUpdateEvent, ThreadOption.UIThread);
    }
        
    public IEnumerable<DescriptionListItem> ReleaseNotes
    {
        get => GetValue<IEnumerable<DescriptionListItem>>();
        private set => SetValue(value);
    }

    /// <summary>
    /// Each flag adds one, so the count ranges from 0 to 2; with both updates available it is 2.
    /// </summary>
    public int UpdateCount => (hasApplicationUpdate ? 1 : 0) + (hasPeripheralUpdate ? 1 : 0);

    public string ReleaseNoteUrl
    {
        get => GetValue<string>();
        private set => SetValue(value);
    }

    public override async Task OnParametersSetAsync()
    {
        try
        {
            // The default thread culture is checked against the available language codes, so the
            // lookup uses a supported language.
            var languageCode = CultureInfo.DefaultThreadCurrentCulture.ValidOrDefault(ApplicationInformation.AvailableLanguageCodes).Name;
            ReleaseNoteUrl = "/settings/updates";
            // Notes are sorted newest first and cut to three, and ToList runs the lazy builder
            // here, inside the try.
            ReleaseNotes = BuildDescriptionList(updateService.GetReleaseNotes()?.ReleaseNoteList?.OrderByDescending(a => a.Date).Take(3), languageCode).ToList();
            // A failure in any earlier step skips these checks, leaving both flags at their prior
            // values.
            hasPeripheralUpdate             = await peripheralService.CheckForUpdate();
            hasApplicationUpdate            = await applicationUpdateManager.HasUpdate();
        }
        catch (Exception e)
        {
            logger.LogError(e, "Error on load release notes");
        }
        // This runs after the catch, so the base step happens even when loading fails.
        await base.OnParametersSetAsync();
    }

    public void OnViewDispose()
    {
        // This removes the subscription added in the constructor, so the view model gets no more
        // events once the view is gone.
        eventAggregator.GetEvent<DeviceUpdateEvent>().Unsubscribe(OnDeviceUpdateEvent);
    }

    /// <summary>
    /// Yields one item per note: the localized headline paired with a single value holding the
    /// localized content, either of which is null when the note lacks it.
    /// </summary>
    private IEnumerable<DescriptionListItem> BuildDescriptionList(IEnumerable<ReleaseNoteEntry> releaseNotes, string languageCode)
    {
        foreach (var releaseNote in releaseNotes)
        {
            yield return new DescriptionListItem(
                releaseNote.Headline?.GetLocalized(languageCode),
                [new DescriptionListItemValue(releaseNote.Content?.GetLocalized(languageCode))]);
        }
    }

    private void OnDeviceUpdateEvent(DeviceUpdateEventArgs args)
    {
        // Only peripheral and application updates set a flag; any other type just triggers a
        // re-render.
        if (UpdateTypes.Peripheral == args.UpdateType)
        {
            hasPeripheralUpdate = args.Available;
        }
        if (UpdateTypes.Application  == args.UpdateType)
        {
            hasApplicationUpdate = args.Available;
        }
        // This re-renders so UpdateCount shows the changed flag.
        StateHasChanged();
    }
}
