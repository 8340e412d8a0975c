/*
 * Backs the update settings page by checking whether the connected peripheral's firmware and the
 * application itself can be updated, filling version and title properties from release notes, and
 * building a table of all release notes. UpdateContentAsync does that work: it runs whenever the
 * view's parameters are set, and again when a PeripheralStateEvent reports that a firmware update
 * is possible or available, after which RefreshView is invoked. The event subscription made in the
 * constructor is removed in Dispose, which also disposes the peripheral updater. The two Execute
 * methods start the firmware update and the application update.
 */
using System.Collections.Immutable;
using System.Globalization;
using Autofac.Features.AttributeFilters;
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.OssAccess.ApplicationUpdate;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Entities.Update;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Molecules.Table;

namespace ObroRio.OssAccess.Presentation.Settings.ViewModels;

public class SettingsUpdateViewModel : ViewModel, IViewDispose
{
    #region fields

    /// <summary>
    /// These keys name the cells of each RowCells, and the Key properties expose them so the view
    /// can look up cells; column Keys reuse the same strings so a column finds its cell.
    /// </summary>
    private const string VersionKeyValue = "VersionKey";
    private const string DescriptionKeyValue = "DescriptionKey";
    private const string DescriptionDetailKeyValue = "DescriptionDetailKey";
    private const string DateKeyValue = "DateKey";

    private readonly IUpdateService updateService;
    private readonly ILogger<SettingsUpdateViewModel> logger;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly IPeripheralService peripheralService;
    private readonly IEventAggregator eventAggregator;
    private readonly IPeripheralController peripheralController;
    private readonly IUpdater peripheralUpdater;
    private readonly IApplicationUpdateManager applicationUpdateManager;
    private readonly IModalService modalService;
    private readonly INotificationMessageService messageService;

    #endregion

    /// <summary>
    /// The updater is the one registered under the "peripheral" key, selected through Autofac's
    /// KeyFilter.
    /// </summary>
    public SettingsUpdateViewModel(IUpdateService updateService,
        ILogger<SettingsUpdateViewModel> logger,
        IStringLocalizer<CommonStrings> localizer,
        IEventAggregator eventAggregator,
        IPeripheralService peripheralService,
        IPeripheralController peripheralController,
        [KeyFilter("peripheral")] IUpdater peripheralUpdater,
        IApplicationUpdateManager applicationUpdateManager,
        IModalService modalService,
        INotificationMessageService messageService)
    {
        this.updateService = updateService;
        this.logger = logger;
        this.localizer = localizer;
        this.eventAggregator = eventAggregator;
        this.peripheralService = peripheralService;
        this.peripheralController = peripheralController;
        this.peripheralUpdater = peripheralUpdater;
        this.applicationUpdateManager = applicationUpdateManager;
        this.modalService = modalService;
        this.messageService = messageService;

        // The handler stays subscribed until Dispose(true) unsubscribes it, so state events can
        // reload content at any point before then.
        this.eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(PeripheralStateChangedAsync);
    }

    #region table


    /// <summary>
    /// Key picks the matching cell in each row; every column gets its own disabled, non-sortable
    /// Header and is never editable, truncated or a row action.
    /// </summary>
    public record Column(string Key, int Width) : IColumn
    {
        IHeader IColumn.Header { get; } = new Header();

        IEditable IColumn.Editable { get; } = null;

        bool IColumn.Truncate { get; } = false;

        bool IColumn.RowAction { get; } = false;
    }

    /// <summary>
    /// Values may be null when a release note has no title, description or date.
    /// </summary>
    public class RowCells : IRow
    {
        private readonly Dictionary<string, string> cellDict;

        public RowCells(string version, string description, string descriptionDetail, string date)
        {
            // The detail cell has no column in BuildTableColumns, so the table lays out only
            // version, description and date, while the detail stays reachable through Cells and
            // DescriptionDetailKey.
            cellDict = new()
            {
                [VersionKeyValue] = version,
                [DescriptionKeyValue] = description,
                [DescriptionDetailKeyValue] = descriptionDetail,
                [DateKeyValue] = date
            };
        }

        public bool Editable => false;

        public bool Checked => false;

        public IReadOnlyDictionary<string, string> Cells => cellDict;
    }

    /// <summary>
    /// Header has an empty title and no click callback.
    /// </summary>
    public record Header : IHeader
    {
        public bool Disabled { get; set; } = true;

        public bool Ascending { get; set; } = true;

        public bool Sortable => false;

        public EventCallback<HeaderClickEventArgs>? OnClick => null;

        public string Title => string.Empty;
    }

    /// <summary>
    /// Set only by UpdateContentAsync; if building the rows throws, the freshly assigned columns
    /// remain while TableRows keeps its previous value.
    /// </summary>
    public IImmutableList<Column> TableColumns
    {
        get => GetValue<IImmutableList<Column>>();
        private set => SetValue(value);
    }

    public IImmutableList<RowCells> TableRows
    {
        get => GetValue<IImmutableList<RowCells>>();
        private set => SetValue(value);
    }

    public string VersionKey => VersionKeyValue;

    public string DescriptionKey => DescriptionKeyValue;

    public string DescriptionDetailKey => DescriptionDetailKeyValue;

    public string DateKey => DateKeyValue;

    #endregion

    #region properties

    /// <summary>
    /// True only when the peripheral service reports an update and the controller is in
    /// FirmwareUpdatePossible.
    /// </summary>
    public bool HasJarvisUpdate { get; private set; }

    /// <summary>
    /// The Jarvis and OssAccess version and title properties are assigned only while their Has flag
    /// is true, so they keep earlier values after the flag turns false.
    /// </summary>
    public string? CurrentJarvisVersion { get; private set; }

    public string? UpdateJarvisVersion { get; private set; }

    public string? UpdateJarvisTitle { get; private set; }

    public bool HasOssAccessUpdate { get; private set; }

    /// <summary>
    /// Read from the update manager on every access instead of being stored.
    /// </summary>
    public string? CurrentOssAccessVersion => applicationUpdateManager.CurrentVersion.ToString();

    public string? UpdateOssAccessVersion { get; private set; }

    public string? UpdateOssAccessTitle { get; private set; }

    #endregion

    public override async Task OnParametersSetAsync()
    {
        // Content is reloaded before the base call so the data is current when the base method
        // runs.
        await UpdateContentAsync();
        await base.OnParametersSetAsync();
    }
    
    private async Task UpdateContentAsync()
    {
        var peripheral = await this.peripheralService.GetPeripheral(true);
        // The && short-circuits: CheckForUpdate is always awaited, and the state is checked only
        // if it returns true.
        this.HasJarvisUpdate = await peripheralService.CheckForUpdate() && this.peripheralController.IsInState(PeripheralState.FirmwareUpdatePossible);
        this.HasOssAccessUpdate = await this.applicationUpdateManager.HasUpdate();

        // Release notes are localized for the thread default culture, after ValidOrDefault has
        // matched it against the available language codes.
        var language = CultureInfo.DefaultThreadCurrentCulture
            .ValidOrDefault(ApplicationInformation.AvailableLanguageCodes).Name;

        if (this.HasOssAccessUpdate)
        {
            // A missing release note leaves the version and title null rather than failing.
            var applicationInformation = this.updateService.GetLatestReleaseNote("OSSAccess");
            this.UpdateOssAccessVersion = applicationInformation?.Version;
            this.UpdateOssAccessTitle = applicationInformation?.Title?.GetLocalized(language);
        }

        if (this.HasJarvisUpdate)
        {
            // The peripheral may be null, so these reads and the product id lookup below use
            // null-conditional access.
            var currentjarvisSoftwareVersion = peripheral?.FirmwareVersion;
            var currentLegicVersion = peripheral?.LegicVersion;

            // The first three characters of the firmware version are its type, which the release
            // notes are listed under, e.g. "JRV107" gives "JRV"; a shorter version is taken whole.
            var firmwareInformation =
                this.updateService.GetLatestReleaseNote(currentjarvisSoftwareVersion is { Length: > 3 } firmwareVersion
                    ? firmwareVersion[..3]
                    : currentjarvisSoftwareVersion);
            var legicFirmwareInformation =
                this.updateService.GetLatestReleaseNote(peripheral?.LegicOsProductId.ToString());

            // For example, firmware "JRV107" and Legic version "2.1" give "JRV107 / Legic OS 2.1";
            // a missing value leaves its part empty.
            this.CurrentJarvisVersion = $"{currentjarvisSoftwareVersion} / Legic OS {currentLegicVersion}";
            this.UpdateJarvisVersion = $"{firmwareInformation?.Version} / Legic OS {legicFirmwareInformation?.Version}";
            this.UpdateJarvisTitle =
                $"{firmwareInformation?.Title?.GetLocalized(language)} / {legicFirmwareInformation?.Title?.GetLocalized(language)}";
        }
        
        // Only the table build is guarded; an exception from the earlier awaits reaches the
        // caller, either OnParametersSetAsync or the state handler's catch.
        try
        {
            this.TableColumns = BuildTableColumns();
            this.TableRows = BuildTableRows(this.updateService.GetReleaseNotes().ReleaseNoteList.ToImmutableList(), language);
        }
        catch (Exception e)
        {
            this.logger.LogError(e, "Error on load release notes");
        }
    }

    private IImmutableList<RowCells> BuildTableRows(IImmutableList<ReleaseNoteEntry> releaseNotes, string? language)
    {
        // The version cell joins the types before the version, e.g. types "JRV" and "LEG" with
        // version "1.2" give "JRV, LEG - 1.2"; the date uses the current culture's short date
        // format.
        return releaseNotes.Select(a =>
            new RowCells(string.Join(", ", a.Types) + " - " + a.Version, a.Title?.GetLocalized(language), a.Description?.GetLocalized(language), a.Date?.ToShortDateString())).ToImmutableList();
    }

    private IImmutableList<Column> BuildTableColumns()
    {
        // The widths add up to 100, and the detail text gets no column.
        var tableColumns = new List<Column>()
        {
            new(VersionKeyValue, 20),
            new(DescriptionKeyValue, 70),
            new(DateKeyValue, 10),
        };

        return tableColumns.ToImmutableList();
    }

    public async Task ExecuteJarvisUpdate()
    {
        await peripheralUpdater.RunUpdateCommandAsync();
    }

    public async Task ExecuteOssAccessUpdate()
    {
        await applicationUpdateManager.Update();
    }

    /// <summary>
    /// Because this is async void, the try block is what stops a failed reload from escaping;
    /// states other than the two firmware update states are ignored.
    /// </summary>
    private async void PeripheralStateChangedAsync(PeripheralStateEventArgs args)
    {
        if (args.IsInState(PeripheralState.FirmwareUpdatePossible) ||
            args.IsInState(PeripheralState.FirmwareUpdateAvailable))
        {
            try
            {
                await UpdateContentAsync();
                // The view is refreshed only after a reload succeeds, and only if a RefreshView
                // callback has been attached.
                RefreshView?.Invoke();
            }
            catch (Exception e)
            {
                this.logger.LogError(e, "Error on update content after peripheral state change");
            }
        }
    }

    public void OnViewDispose()
    {
        Dispose();
    }

    protected override void Dispose(bool disposing)
    {
        // Unsubscribing here stops later state events from reloading a disposed view model.
        if (disposing)
        {
            this.eventAggregator
                .GetEvent<PeripheralStateEvent>()
                .Unsubscribe(PeripheralStateChangedAsync);
            this.peripheralUpdater.Dispose();
        }
        base.Dispose(disposing);
    }
}
