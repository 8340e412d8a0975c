/*
 * Turns a connected component's event transactions and counters into a sortable event table and a
 * list of counter tiles for a view. OnInitializedAsync reads the settings, fetches the component,
 * then builds the columns and rows and marks the date column as the active ascending sort.
 * Clicking a sortable header calls SortRows, which reorders TableRows with EventsOrderComparer for
 * the clicked key. The constructor subscribes to navigation changes; a navigation change or
 * disposal cancels the CommunicationWorkFlow, and disposal also removes that subscription.
 */
using System.Collections.Immutable;
using ImpromptuInterface;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using ObroRio.OssAccess.UI.Duotones.Molecules.Table;
using ObroRio.OssAccess.UI.Duotones.Organism;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

public class ComponentEventsViewModel : ViewModel, IViewDispose
{
    /// <summary>
    /// These keys are shared by Column.Key, the RowCells dictionary and EventsOrderComparer.
    /// SortRows indexes Cells with the click key, so a key outside these four would throw
    /// KeyNotFoundException.
    /// </summary>
    private const string ColumnDate = "date";
    private const string ColumnTime = "time";
    private const string ColumnName = "name";
    private const string ColumnMediumId = "mediumId";

    private readonly IPeripheralController peripheralController;
    private readonly IRemoteComponentService remoteComponentService;
    private readonly ISettingsService settingsService;
    private readonly INavigationManager navigationManager;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly ILogger<ComponentEventsViewModel> logger;
    
    /// <summary>
    /// In the shown code this workflow is only ever cancelled.
    /// </summary>
    private readonly CommunicationWorkFlow communicationWorkflow;
    /// <summary>
    /// Header that currently drives the sort order. SortRows toggles its direction on a repeat
    /// click and replaces it when another header is clicked.
    /// </summary>
    private Header? activeHeader;
    /// <summary>
    /// Read in OnInitializedAsync before any rows are built. BuildTableRows passes its
    /// MediumIdFormat, or null when no settings were returned.
    /// </summary>
    private GeneralSettings? settings;


    public ComponentEventsViewModel(IPeripheralController peripheralController, IRemoteComponentService remoteComponentService,
        ISettingsService settingsService, INavigationManager navigationManager, IStringLocalizer<CommonStrings> localizer,
        ILogger<ComponentEventsViewModel> logger)
    {
        this.peripheralController = peripheralController;
        this.remoteComponentService = remoteComponentService;
        this.settingsService = settingsService;
        this.navigationManager = navigationManager;
        this.localizer = localizer;
        this.logger = logger;
        // Removed again in Dispose(true), so the navigation manager does not keep calling into a
        // disposed view model.
        navigationManager.LocationChanged += LocationChanged;
        communicationWorkflow = new CommunicationWorkFlow();
    }

    public IEnumerable<ICounterItem>? Counters
    {
        get => GetValue<IEnumerable<ICounterItem>?>();
        set => SetValue(value);
    }

    public int NumberOfEventsGroups
    {
        get => GetValue<int>();
        set => SetValue(value);
    }

    public IImmutableList<RowCells?>? TableRows
    {
        get => GetValue<IImmutableList<RowCells?>?>();
        private set => SetValue(value);
    }

    public IImmutableList<Column>? TableColumns
    {
        get => GetValue<IImmutableList<Column>?>();
        private set => SetValue(value);
    }

    public override async Task OnInitializedAsync()
    {
        // Must come before InitializeEvents, because the row builder reads settings for the medium
        // id format.
        settings = settingsService.Get();

        // Nothing is read unless a component is connected (WithComponent); otherwise the table and
        // counters stay null and the view has to handle empty data.
        if (peripheralController.IsInState(PeripheralState.Component))
        {
            try
            {
                // Any exception from here on is logged and swallowed, so properties set before the
                // throw keep their values.
                var component = await remoteComponentService.GetComponent(false, loadCounters: true, loadEvents: true);
                if (component is not null)
                {
                    if (component.Transactions is not null)
                    {
                        NumberOfEventsGroups = component.Transactions.Count;
                        InitializeEvents(component.Transactions);
                    }

                    if (component.Counters is not null)
                    {
                        // A null LastInitialized becomes DateTime.MinValue for the tooltip. ToList
                        // runs the iterator here, so a list of fewer than nine counters throws
                        // inside the try and is logged.
                        Counters = BuildCounterList(component.Counters!, component.LastInitialized ?? DateTime.MinValue).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Failed to load the component data");
            }
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Sends view teardown through the normal disposal path.
    /// </summary>
    public void OnViewDispose()
    {
        Dispose();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            navigationManager.LocationChanged -= LocationChanged;
            communicationWorkflow.Cancel();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Leaving the page cancels any running communication workflow.
    /// </summary>
    private void LocationChanged(object? sender, LocationChangedEventArgs e)
    {
        communicationWorkflow.Cancel();
    }

    /// <summary>
    /// Rows keep the order the service returned. The date header is only marked as active and
    /// ascending; no sort runs here.
    /// </summary>
    private void InitializeEvents(IEnumerable<Transaction> transactions)
    {
        TableColumns = BuildTableColumns();
        TableRows = BuildTableRows(transactions);

        var orderColumn = TableColumns.FirstOrDefault(a => a.Key == ColumnDate);
        if (orderColumn is not null)
        {
            // Every Header starts Disabled, so after this only the date column shows as active.
            orderColumn.Header.Ascending = true;
            orderColumn.Header.Disabled = false;
            activeHeader = orderColumn.Header;
        }
    }

    private IImmutableList<RowCells?>? BuildTableRows(IEnumerable<Transaction> transactions)
    {
        // Each transaction becomes one row: the date and time as short strings in the current
        // culture, the name localized from the event id, and the medium id converted by the
        // configured format. The constructor takes date, time, name and then medium id.
        return transactions.Select(a => new RowCells(a.FormatedDateTime.ToShortDateString(), a.FormatedDateTime.ToShortTimeString(),
            localizer[a.EventId.ToLocalizerKey()],a.FormatedCredentialId.GetCredentialIdToDecimalOrDefault(settings?.MediumIdFormat))).ToImmutableList();
    }

    private IImmutableList<Column> BuildTableColumns()
    {
        // The time header is not sortable and gets no click callback. The widths 10, 10, 30 and 50
        // add up to 100.
        var dateHeader = new Header(localizer["Date"], true, EventCallback.Factory.Create<HeaderClickEventArgs>(this, SortRows));
        var timeHeader = new Header(localizer["Time"], false);
        var idHeader = new Header(localizer["MediumId"], true, EventCallback.Factory.Create<HeaderClickEventArgs>(this, SortRows));
        var nameHeader = new Header(localizer["Name"],true, EventCallback.Factory.Create<HeaderClickEventArgs>(this, SortRows));
        return new[] {
            new Column(ColumnDate, dateHeader, 10), new Column(ColumnTime, timeHeader, 10),
            new Column(ColumnMediumId, idHeader, 30), new Column(ColumnName, nameHeader, 50),
        }.ToImmutableList();
    }

    /// <summary>
    /// Counter positions are fixed: index 0 is wakeups and index 8 is initializations, so the list
    /// needs at least nine entries. ActLike wraps each anonymous object as an ICounterItem. The
    /// iterator is lazy and reads the localizer only when enumerated.
    /// </summary>
    private IEnumerable<ICounterItem> BuildCounterList(IReadOnlyList<int> counters, DateTime lastInitialized)
    {
        yield return new
        {
            Title = localizer["CounterWakeup"],
            Counter = counters[0],
            Tooltip = localizer["CounterToolTipWakeup"]
        }.ActLike<ICounterItem>();
        yield return new
        {
            Title = localizer["CounterMedium"],
            Counter = counters[1],
            Tooltip = localizer["CounterToolTipMedium"]
        }.ActLike<ICounterItem>();
        yield return new
        {
            Title = localizer["CounterMediumError"],
            Counter = counters[2],
            Tooltip = localizer["CounterToolTipMediumError"]
        }.ActLike<ICounterItem>();
        yield return new
        {
            Title = localizer["CounterDoorOpen"],
            Counter = counters[3],
            Tooltip = string.Empty
        }.ActLike<ICounterItem>();
        yield return new
        {
            Title = localizer["CounterDoorClose"],
            Counter = counters[4],
            Tooltip = string.Empty
        }.ActLike<ICounterItem>();
        yield return new
        {
            Title = localizer["CounterCPUReset"],
            Counter = counters[5],
            Tooltip = localizer["CounterToolTipCPUReset"]
        }.ActLike<ICounterItem>();
        yield return new
        {
            Title = localizer["CounterProgDetected"],
            Counter = counters[6],
            Tooltip = localizer["CounterToolTipProgDetected"]
        }.ActLike<ICounterItem>();
        yield return new
        {
            Title = localizer["CounterBatterySignalling"],
            Counter = counters[7],
            Tooltip = string.Empty
        }.ActLike<ICounterItem>();
        // lastInitialized is passed as a format argument into the localized tooltip text.
        yield return new
        {
            Title = localizer["CounterInitialized"],
            Counter = counters[8],
            Tooltip = localizer["CounterToolTipInitialized", lastInitialized]
        }.ActLike<ICounterItem>();
    }

    /// <summary>
    /// Example: a click on Date while Date is active flips Ascending from true to false and sorts
    /// descending. A later click on MediumId disables the other headers, makes MediumId active and
    /// keeps its Ascending value, which defaults to true, so it sorts ascending.
    /// </summary>
    private void SortRows(HeaderClickEventArgs args)
    {
        // Header is a record, so == and != compare by value, including the mutable Disabled and
        // Ascending flags.
        if (args.Header is not Header header) return;

        if (TableColumns is null || TableRows is null) return;

        // Only the clicked header stays enabled and every other header greys out.
        foreach (var otherHeader in TableColumns.Select(a => a.Header).Where(a => a != header))
        {
            otherHeader.Disabled = true;
        }

        if (header == activeHeader)
        {
            header.Ascending = !header.Ascending;
        }
        else
        {
            activeHeader = header;
            if (activeHeader is not null)
            {
                activeHeader.Disabled = false;
            }
        }

        // OrderBy and OrderByDescending are stable, so rows with equal keys keep their earlier
        // relative order.
        if (header.Ascending)
        {
            TableRows = TableRows!.OrderBy(a => a!.Cells[args.Key], new EventsOrderComparer(args.Key)).ToImmutableList();
        }
        else
        {
            TableRows = TableRows!.OrderByDescending(a => a!.Cells[args.Key], new EventsOrderComparer(args.Key)).ToImmutableList();
        }
    }
    
    /// <summary>
    /// Chooses a comparison by column key and falls back to an ordinal string compare.
    /// </summary>
    private class EventsOrderComparer : IComparer<string>
    {
        private readonly string key;
        public EventsOrderComparer(string key)
        {
            this.key = key;
        }
        
        public int Compare(string? x, string? y)
        {
            // Medium ids are parsed as hexadecimal, so "9" (9) sorts before "10" (16), while an
            // ordinal compare would put "10" first. If either value fails to parse, the ordinal
            // compare at the end is used.
            if (key == ColumnMediumId && 
                int.TryParse(x,System.Globalization.NumberStyles.HexNumber, null, out var xNumber) &&
                int.TryParse(y, System.Globalization.NumberStyles.HexNumber, null, out var yNumber))
            {
                return xNumber.CompareTo(yNumber);
            }

            // Date cells are parsed back with the current culture, the same culture
            // ToShortDateString used to write them. Null or unparsable values fall through to the
            // ordinal compare.
            if (key == ColumnDate && 
                DateTime.TryParse(x, out var xDate) &&
                DateTime.TryParse(y, out var yDate))
            {
                return xDate.CompareTo(yDate);
            }

            return string.Compare(x, y, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// Exposes the column to the table through IColumn. No column is editable or truncated, and
    /// none has a row action.
    /// </summary>
    public record Column(string Key, Header Header, int Width) : IColumn
    {
        IHeader IColumn.Header => Header;
        IEditable? IColumn.Editable => null;
        bool IColumn.Truncate => false;
        bool IColumn.RowAction => false;
    }

    /// <summary>
    /// The same Header instance is held by its Column and by activeHeader, so changes to Disabled
    /// or Ascending show in both places. Both flags start as true.
    /// </summary>
    public record Header(string Title, bool Sortable, EventCallback<HeaderClickEventArgs>? OnClick = null) : IHeader
    {
        public bool Disabled { get; set; } = true;
        public bool Ascending { get; set; } = true;
    }

    /// <summary>
    /// Cells is the dictionary built in the constructor, keyed by the column constants. The named
    /// properties read from the same dictionary, and rows are never editable or checked.
    /// </summary>
    public class RowCells : IRow
    {
        private readonly Dictionary<string, string?> cellDict;
        public RowCells(string? date, string? time, string? name, string? mediumId)
        {
            cellDict = new Dictionary<string, string?>
            {
                [ColumnDate] = date,
                [ColumnTime] = time,
                [ColumnMediumId] = mediumId,
                [ColumnName] = name,
            };
        }

        public IReadOnlyDictionary<string, string?> Cells => cellDict;
        public string? Date => cellDict[ColumnDate];
        public string? Time => cellDict[ColumnTime];
        public string? Name => cellDict[ColumnName];
        public string? Id => cellDict[ColumnMediumId];
        public bool Editable => false;
        public bool Checked => false;
    }
}
