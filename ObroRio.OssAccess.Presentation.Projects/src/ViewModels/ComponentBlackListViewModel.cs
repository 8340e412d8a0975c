/*
 * Loads the component black list when the peripheral is online and turns each entry into a
 * three-cell table row of medium ID, date and time for a sortable table. OnInitializedAsync reads
 * the general settings first, because BuildTableRows formats medium IDs with them, then fetches
 * the list and builds columns and rows through InitializeBlackList. Clicking the medium ID or date
 * header calls SortRows, which tracks one active header, flips its direction on repeat clicks and
 * reorders the rows with BlackListOrderComparer. Navigating away or disposing the view cancels the
 * communication workflow, and disposal also detaches the location handler.
 */
using System.Collections.Immutable;
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Molecules.Table;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

public class ComponentBlackListViewModel : ViewModel, IViewDispose
{
    /// <summary>
    /// Column keys double as dictionary keys in RowCells.Cells, so SortRows and the comparer find a
    /// cell by the key the header click reports.
    /// </summary>
    private const string ColumnMediumId = "mediumId";
    private const string ColumnDate = "endDate";
    private const string ColumnTime = "endTime";

    private readonly IPeripheralController peripheralController;
    private readonly IRemoteComponentService remoteComponentService;
    private readonly ISettingsService settingsService;
    private readonly INavigationManager navigationManager;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly ILogger<ComponentEventsViewModel> logger;
    private readonly CommunicationWorkFlow communicationWorkflow;

    /// <summary>
    /// Header whose column currently drives the sort order; SortRows compares the clicked header
    /// against it to choose between flipping the direction and switching column.
    /// </summary>
    private Header? activeHeader;
    /// <summary>
    /// Read in OnInitializedAsync; while it is null, BuildTableRows passes a null medium ID format.
    /// </summary>
    private GeneralSettings? settings;

    public ComponentBlackListViewModel(IPeripheralController peripheralController,
                                       IRemoteComponentService remoteComponentService,
                                       ISettingsService settingsService,
                                       INavigationManager navigationManager,
                                       IStringLocalizer<CommonStrings> localizer,
                                       ILogger<ComponentEventsViewModel> logger)
    {
        this.peripheralController = peripheralController;
        this.remoteComponentService = remoteComponentService;
        this.settingsService = settingsService;
        this.navigationManager = navigationManager;
        this.localizer = localizer;
        this.logger = logger;

        // Subscribed here and removed in Dispose(bool), so each constructed instance has to be
        // disposed to stop receiving navigation events.
        this.navigationManager.LocationChanged += LocationChanged;
        this.communicationWorkflow = new CommunicationWorkFlow();
    }

    public int NumberOfBlackListItems
    {
        get => GetValue<int>();
        private set => SetValue(value);
    }

    public IImmutableList<RowCells>? TableRows
    {
        get => GetValue<IImmutableList<RowCells>>();
        private set => SetValue(value);
    }

    public IImmutableList<Column>? TableColumns
    {
        get => GetValue<IImmutableList<Column>>();
        private set => SetValue(value);
    }

    public override async Task OnInitializedAsync()
    {
        // Settings must be loaded before any rows are built, since BuildTableRows reads the medium
        // ID format from them.
        this.settings = this.settingsService.Get();

        // When the peripheral is not online nothing is fetched and no columns or rows are assigned
        // here.
        if (this.peripheralController.IsInState(PeripheralState.Online))
        {
            try
            {
                var blackList = await this.remoteComponentService.GetBlackList(true, true);
                // A null list leaves the table unset; an empty list still builds the columns and
                // an empty row list, with a count of zero.
                if (blackList != null)
                {
                    NumberOfBlackListItems = blackList.Count;
                    this.InitializeBlackList(blackList);
                }
            }
            catch (Exception ex)
            {
                // Load failures are logged and not rethrown, so the base initialization below
                // still runs.
                this.logger.LogError(ex, "Failed to load the black list entries");
            }
        }

        await base.OnInitializedAsync();
    }

    public void OnViewDispose()
    {
        Dispose();
    }

    /// <summary>
    /// Detaching the handler stops the navigation manager from holding a reference to this view
    /// model; the workflow is cancelled here just as on navigation.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.navigationManager.LocationChanged -= this.LocationChanged;
            this.communicationWorkflow.Cancel();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Any navigation cancels the workflow, even before the view is disposed.
    /// </summary>
    private void LocationChanged(object? sender, LocationChangedEventArgs e)
    {
        this.communicationWorkflow.Cancel();
    }

    /// <summary>
    /// Columns are built first because the medium ID column is looked up in them to set up the
    /// initial active header. Only the header state marks medium ID as active and ascending; the
    /// rows keep the order the service returned.
    /// </summary>
    private void InitializeBlackList(IEnumerable<BlackListEntry> blackListEntries)
    {
        TableColumns = BuildTableColumns();
        TableRows = BuildTableRows(blackListEntries);

        var column = TableColumns.FirstOrDefault(a => a.Key == ColumnMediumId);
        if (column != null)
        {
            // New headers start Disabled, so enabling only this one marks medium ID as the single
            // active sort column.
            column.Header.Ascending = true;
            column.Header.Disabled = false;
            this.activeHeader = column.Header;
        }
    }

    /// <summary>
    /// Each entry becomes one row: the credential ID converted with the configured medium ID
    /// format, and the entry's date and time as short strings in the current culture.
    /// </summary>
    private IImmutableList<RowCells> BuildTableRows(IEnumerable<BlackListEntry> blackListEntries)
    {
        return blackListEntries
            .Select(a => new RowCells(
                a.FormatedCredentialId.GetCredentialIdToDecimalOrDefault(this.settings?.MediumIdFormat),
                a.FormatedDateTime.ToShortDateString(),
                a.FormatedDateTime.ToShortTimeString()))
            .ToImmutableList();
    }

    /// <summary>
    /// Medium ID and date headers route clicks to SortRows; the time header has no click callback
    /// and is not sortable.
    /// </summary>
    private IImmutableList<Column> BuildTableColumns()
    {
        Header headerMediumId = new(
            this.localizer["MediumId"],
            Sortable: true,
            OnClick: EventCallback.Factory.Create<HeaderClickEventArgs>(this, SortRows));

        Header headerDate = new(
            this.localizer["Date"],
            Sortable: true,
            OnClick: EventCallback.Factory.Create<HeaderClickEventArgs>(this, SortRows));

        Header headerTime = new(
            this.localizer["Time"],
            Sortable: false);

        return new List<Column>
               {
                   new(ColumnMediumId, headerMediumId, Width: 30),
                   new(ColumnDate, headerDate, Width: 10),
                   new(ColumnTime, headerTime, Width: 10),
               }.ToImmutableList();
    }

    /// <summary>
    /// Does nothing if the click carries no Header of this type or the table has not been built
    /// yet.
    /// </summary>
    private void SortRows(HeaderClickEventArgs args)
    {
        var header = args.Header as Header;
        if (header == null || TableColumns == null || TableRows == null)
        {
            return;
        }

        // Every other header is disabled so only the clicked column shows as active. Header is a
        // record, so this != compares values, not references.
        foreach (var columnHeader in TableColumns.Select(a => a.Header).Where(a => a != header))
        {
            columnHeader.Disabled = true;
        }

        // A repeat click on the active header flips its direction; a click on another header makes
        // it active and keeps the direction it last had. For example, with medium ID active, a
        // first click on date sorts by date ascending (the default), and a second click sorts
        // descending.
        if (header == this.activeHeader)
        {
            header.Ascending = !header.Ascending;
        }
        else
        {
            this.activeHeader = header;
            if (this.activeHeader != null)
            {
                this.activeHeader.Disabled = false;
            }
        }

        // Each sort builds a new list from the current rows and assigns it, so the table receives
        // a replaced list rather than a mutated one.
        if (header.Ascending)
        {
            TableRows = TableRows.OrderBy(a => a.Cells[args.Key], new BlackListOrderComparer(args.Key)).ToImmutableList();
        }
        else
        {
            TableRows = TableRows.OrderByDescending(a => a.Cells[args.Key], new BlackListOrderComparer(args.Key)).ToImmutableList();
        }
    }

    /// <summary>
    /// Stores cells in a dictionary keyed by the column constants so generic table code and
    /// SortRows can read any cell by column key; rows are never editable or checked.
    /// </summary>
    public class RowCells : IRow
    {
        private readonly Dictionary<string, string> cellDict;

        public RowCells(string mediumId, string date, string time)
        {
            this.cellDict = new Dictionary<string, string>
                    {
                        [ColumnMediumId] = mediumId,
                        [ColumnDate] = date,
                        [ColumnTime] = time,
                    };
        }

        public IReadOnlyDictionary<string, string> Cells => this.cellDict;

        public string MediumId => this.cellDict[ColumnMediumId];
        public string Date => this.cellDict[ColumnDate];
        public string Time => this.cellDict[ColumnTime];

        public bool Editable => false;

        public bool Checked => false;
    }

    /// <summary>
    /// The interface-only members Editable, Truncate and RowAction have no setter or initializer,
    /// so they are always null or false for these columns.
    /// </summary>
    public record Column(string Key, Header Header, int Width) : IColumn
    {
        IHeader IColumn.Header => this.Header;

        IEditable? IColumn.Editable { get; }

        bool IColumn.Truncate { get; }

        bool IColumn.RowAction { get; }
    }

    /// <summary>
    /// Disabled and Ascending are mutable and changed in place by InitializeBlackList and SortRows;
    /// new headers start disabled and ascending. As a record, equality covers Title, Sortable,
    /// OnClick and these two flags.
    /// </summary>
    public record Header(
        string Title,
        bool Sortable,
        EventCallback<HeaderClickEventArgs>? OnClick = default) : IHeader
    {
        public bool Disabled { get; set; } = true;

        public bool Ascending { get; set; } = true;
    }

    /// <summary>
    /// Orders cell strings per column: medium IDs as hexadecimal integers, dates as parsed DateTime
    /// values, and anything else, or any pair that fails to parse, by ordinal string comparison.
    /// </summary>
    private class BlackListOrderComparer : IComparer<string>
    {
        private readonly string key;

        public BlackListOrderComparer(string key)
        {
            this.key = key;
        }

        public int Compare(string? x, string? y)
        {
            // Both values must parse as hex, otherwise the ordinal fallback is used; for example
            // "9" and "1A" compare as 9 and 26, so "9" comes first, whereas ordinal comparison
            // would put "1A" first.
            if (key == ColumnMediumId && int.TryParse(x, NumberStyles.HexNumber, null, out var hexX) && int.TryParse(y, NumberStyles.HexNumber, null, out var hexY))
            {
                return hexX.CompareTo(hexY);
            }

            // DateTime.TryParse uses the current culture, the same culture ToShortDateString used
            // to produce the cell text.
            if (key == ColumnDate && DateTime.TryParse(x, out var dateTimeX) && DateTime.TryParse(y, out var dateTimeY))
            {
                return dateTimeX.CompareTo(dateTimeY);
            }

            // Also covers the time column and pairs where only one value parses.
            return string.Compare(x, y, StringComparison.Ordinal);
        }
    }
}
