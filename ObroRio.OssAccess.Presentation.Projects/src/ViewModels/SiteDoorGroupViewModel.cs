/*
 * Shows a site's door groups in an editable, sortable table and creates, edits, saves and deletes
 * them through the site service. On the first parameter set it loads the site by SiteId, builds
 * the id, name and description columns, and builds rows sorted by id. Edit and Create set a shared
 * IsEditPending flag that blocks further edit or create until Save or Cancel clears it. Save and
 * Cancel re-read the site, change or restore the matching door group, and swap in a fresh row.
 * Rows track typing through cell change events, which also drive the application-wide
 * pending-edits flag.
 */
namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

using System.Collections.Immutable;
using System.ComponentModel;
using Blazored.FluentValidation;
using Blazored.Modal;
using Blazored.Modal.Services;
using Common.ViewModels;
using Core;
using Domain.Core;
using Domain.Core.ValueObjects;
using Domain.Core.Entities.Sites;
using Domain.Models;
using FluentValidation;
using ImpromptuInterface;
using Infrastructure.Services;
using Localization.Strings;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using UI.Duotones;
using UI.Duotones.Molecules.Table;
using Validators;
using static Domain.Core.Entities.Sites.SiteExtensions;

public class SiteDoorGroupViewModel : ViewModel
{
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly IModalService modalService;
    private readonly ILogger<SiteDoorGroupViewModel> logger;
    private readonly INotificationMessageService notificationMessageService;
    private readonly ISiteService siteService;

    /// <summary>
    /// Header currently driving the sort; set to the id header on load, and clicking it again flips
    /// the direction instead of switching columns.
    /// </summary>
    private Header? activeHeader;

    public SiteDoorGroupViewModel(ISiteService siteService,
                                  IStringLocalizer<CommonStrings> localizer,
                                  IModalService modalService,
                                  ILogger<SiteDoorGroupViewModel> logger,
                                  INotificationMessageService notificationMessageService)
    {
        this.siteService = siteService;
        this.localizer = localizer;
        this.modalService = modalService;
        this.logger = logger;
        this.notificationMessageService = notificationMessageService;

        // CanExecute is bound to !IsEditPending, and ObservesProperty raises CanExecuteChanged
        // when the flag changes; the early return also guards direct Execute calls.
        EditCommand = new DelegateCommand<RowEditViewModel>(
                row =>
                {
                    if (IsEditPending)
                    {
                        return;
                    }

                    IsEditPending = true;
                    row.Editable = true;

                    StateHasChanged();
                },
                _ => !IsEditPending)
            .ObservesProperty(() => IsEditPending);

        // A new row wraps a fresh DoorGroup with Id 0, so its id cell is empty. When TableRows is
        // null, Insert is skipped and the new row is not shown.
        CreateCommand = new DelegateCommand(() =>
            {
                if (IsEditPending)
                {
                    return;
                }

                IsEditPending = true;
                RowEditViewModel newRow = new (null)
                {
                    Editable = true
                };

                TableRows = TableRows?.Insert(0, newRow);

                StateHasChanged();
            },
            () => !IsEditPending)
        .ObservesProperty(() => IsEditPending);

        DeleteCommand = new DelegateCommand<RowEditViewModel>(DoorGroupDelete);
        // Save and Cancel get the edited row plus a factory for the form's validator, so
        // validation runs against the live edit form.
        SaveCommand = new DelegateCommand<(IRow, Func<FluentValidationValidator>)?>(DoorGroupSave);
        CancelCommand = new DelegateCommand<(IRow, Func<FluentValidationValidator>)?>(DoorGroupCancel);

        Validator = new DoorGroupValidator(localizer);
    }

    [Parameter]
    public int? SiteId { get; set; }

    public DoorGroupValidator Validator { get; private set; }

    /// <summary>
    /// Counts rows, including an unsaved new row while it is shown.
    /// </summary>
    public int NumberOfDoorGroups => TableRows?.Count ?? 0;

    public DelegateCommand<RowEditViewModel> EditCommand { get; private set; }

    public DelegateCommand<(IRow, Func<FluentValidationValidator>)?> CancelCommand { get; private set; }

    public DelegateCommand<RowEditViewModel> DeleteCommand { get; private set; }

    public DelegateCommand<(IRow, Func<FluentValidationValidator>)?> SaveCommand { get; private set; }

    public DelegateCommand CreateCommand { get; private set; }

    public IImmutableList<RowEditViewModel>? TableRows
    {
        get => GetValue<IImmutableList<RowEditViewModel>?>();
        private set => SetValue(value);
    }

    public IImmutableList<Column>? TableColumns
    {
        get => GetValue<IImmutableList<Column>?>();
        private set => SetValue(value);
    }

    /// <summary>
    /// Stored through GetValue/SetValue so that ObservesProperty on the commands sees each change.
    /// </summary>
    private bool IsEditPending
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    /// <summary>
    /// Returns the placeholder of the column with the given key, e.g. "00000" for "id". Returns
    /// null before the columns are built or for an unknown key.
    /// </summary>
    public string? GetPlaceholder(string key)
    {
        IImmutableList<Column>? columns = TableColumns;

        return columns?.Where(a => a.Key == key).FirstOrDefault()?.Editable.Placeholder;
    }

    /// <summary>
    /// Data loads only on the first parameter set, so a later SiteId change does not reload. A load
    /// failure is logged, and the table stays null.
    /// </summary>
    protected override void OnParametersSet(bool firstParametersSet)
    {
        if (firstParametersSet)
        {
            try
            {
                Site? site = siteService.Get(SiteId);
                InitializeDoorGroups(site);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "Failed to load the door group data");
            }
        }

        base.OnParametersSet(firstParametersSet);
    }

    private void InitializeDoorGroups(Site site)
    {
        TableColumns = BuildTableColumns();
        TableRows = BuildTableRows(site.DoorGroups);

        // The id header is enabled and marked ascending to match the initial id order from
        // BuildTableRows.
        Column? id = TableColumns.FirstOrDefault(a => a.Key == "id");

        if (id != null)
        {
            id.Header.Ascending = true;
            id.Header.Disabled = false;

            activeHeader = id.Header;
        }
    }

    /// <summary>
    /// A null collection gives null rows, which later turns Create, Replace and Remove into no-ops
    /// on the table.
    /// </summary>
    private IImmutableList<RowEditViewModel>? BuildTableRows(ICollection<DoorGroup>? doorGroups)
    {
        if (doorGroups == null)
        {
            return null;
        }

        // Sorts numerically for the id key, so "9" comes before "10".
        return doorGroups.Select(doorGroup => new RowEditViewModel(doorGroup))
                         .OrderBy(a => a.Data.Cells["id"].Value, new DoorGroupOrderComparer(key: "id"))
                         .ToImmutableList();
    }

    private IImmutableList<Column> BuildTableColumns()
    {
        // ActLike wraps each anonymous object in a proxy that implements IEditable.
        IEditable idEditable = new
        {
            Type = EditableType.Text,
            Placeholder = "00000"
        }.ActLike<IEditable>();

        IEditable nameEditable = new
        {
            Type = EditableType.Text,
            Placeholder = localizer["DoorGroupNamePlaceholder"]
        }.ActLike<IEditable>();

        IEditable descriptionEditable = new
        {
            Type = EditableType.TextArea,
            Placeholder = localizer["Description"]
        }.ActLike<IEditable>();

        // Only the id and name headers route clicks to SortRows. The description header has no
        // OnClick.
        Header id = new (Title: localizer["Id"],
                                Sortable: true,
                                OnClick: EventCallback.Factory.Create<HeaderClickEventArgs>(this, SortRows));

        Header name = new (
                                Title: localizer["Name"],
                                Sortable: true,
                                OnClick: EventCallback.Factory.Create<HeaderClickEventArgs>(this, SortRows));

        Header description = new (
            Title: localizer["Description"],
            Sortable: false);

        // The column keys must match the RowCells keys, because sorting and placeholders look
        // cells up by these strings.
        return new List<Column>
               {
                   new (Key: "id", Header: id, Editable: idEditable, Width: 10, Truncate: false, RowAction: false),
                   new (Key: "name", Header: name, Editable: nameEditable, Width: 30, Truncate: true, RowAction: false),
                   new (Key: "description", Header: description, Editable: descriptionEditable, Width: 60, Truncate: false, RowAction: true)
               }.ToImmutableList();
    }

    private void SortRows(HeaderClickEventArgs args)
    {
        // Ignores clicks from headers of another type, or clicks before the table is built.
        if (args.Header is not Header header || TableColumns == null || TableRows == null)
        {
            return;
        }

        // Every header except the clicked one is disabled, so only the active sort column appears
        // enabled.
        foreach (Header node in TableColumns.Select(a => a.Header).Where(a => a != header))
        {
            node.Disabled = true;
        }

        // Header is a record, so this == compares all fields, including Title, Disabled and
        // Ascending. Clicking a new header keeps its stored Ascending value, true by default.
        // Clicking name once sorts ascending; a second click sorts descending.
        if (header == activeHeader)
        {
            header.Ascending = !header.Ascending;
        }
        else
        {
            activeHeader = header;

            if (activeHeader != null)
            {
                activeHeader.Disabled = false;
            }
        }

        // args.Key indexes the row cells directly, so it must be one of "id", "name" or
        // "description".
        if (header.Ascending)
        {
            TableRows = TableRows.OrderBy(a => a.Data.Cells[args.Key].Value, new DoorGroupOrderComparer(args.Key)).ToImmutableList();
        }
        else
        {
            TableRows = TableRows.OrderByDescending(a => a.Data.Cells[args.Key].Value, new DoorGroupOrderComparer(args.Key)).ToImmutableList();
        }
    }

    private async void DoorGroupDelete(RowEditViewModel row)
    {
        Site? site = siteService.Get(SiteId);
        // An empty or non-numeric id, as on an unsaved new row, returns without showing the
        // dialog.
        if (!int.TryParse(row.Data.Cells["id"].Value, out int doorGroupId))
        {
            return;
        }

        string? description = null;

        // Door groups that are already synchronized get an extra warning sentence before the usual
        // description.
        if (site.DoorGroupAlreadySynchronized(doorGroupId))
        {
            description = $"{localizer["DoorGroupDescriptionSynchronized"]}. {localizer["DoorGroupDescription"]}";
        }

        ModalResult? deleteResult = await modalService.ShowDoorGroupDelete(doorGroupId.ToString(), description);

        // Only an explicit non-cancelled result deletes; a null result counts as not confirmed.
        if (deleteResult?.Cancelled == false)
        {
            try
            {
                // The row is removed only after the service delete and the success notice, so a
                // failure leaves the table unchanged.
                siteService.DeleteDoorGroup(site.Id, doorGroupId);

                await notificationMessageService.SuccessAsync(localizer["DoorGroupRemovedSuccess", doorGroupId]);

                TableRows = TableRows?.Remove(row);
                StateHasChanged();
            }
            catch (ServiceException exception)
            {
                // A ServiceException's own message is shown to the user; any other exception gets
                // the generic localized message.
                logger.LogError(exception, localizer["StoreSiteException"]);
                await notificationMessageService.ErrorAsync(exception.Message);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, localizer["StoreSiteException"]);
                await notificationMessageService.ErrorAsync(localizer["StoreSiteException"]);
            }
        }
    }

    private async void DoorGroupSave((IRow, Func<FluentValidationValidator>)? item)
    {
        // The flag is cleared before validation, so a failed validation below still releases the
        // edit lock.
        IsEditPending = false;

        // First pass runs the rules outside any rule set. On failure the method returns and the
        // row stays in edit mode.
        if (item?.Item2()?.Validate(options => options.IncludeRulesNotInRuleSet()) == false)
        {
            return;
        }

        try
        {
            Site site = siteService.Get(SiteId);
            if (item?.Item1 is not RowEditViewModel row)
            {
                return;
            }

            // An empty id becomes "0", which parses to 0. Non-numeric text throws FormatException,
            // which the general catch reports.
            int editedId = int.Parse(row.Data.Id.Value ?? "0");

            // When the entered id differs from the stored one, as for any new row whose source id
            // is 0, the ID rule set runs after the validator is given the site.
            if (row.Source.Id != editedId)
            {
                Validator?.SetSite(site);

                if (item.Value.Item2()?.Validate(options => options.IncludeRuleSets("ID")) == false)
                {
                    return;
                }
            }

            // Matching uses RowEditViewModel.Equals, which compares the row's original door group
            // id, not the edited one.
            DoorGroup? doorGroup = site.DoorGroups.FirstOrDefault(a => row.Equals(a));

            if (doorGroup != null)
            {
                // The existing group is changed in place inside the site, then the whole site is
                // written back by Update.
                doorGroup.Id = editedId;
                doorGroup.Name = row.Data.Name.Value;
                doorGroup.Description = row.Data.Description.Value;
            }
            else
            {
                doorGroup = new DoorGroup
                {
                    Id = int.Parse(row.Data.Id.Value ?? "0"),
                    Name = row.Data.Name.Value,
                    Description = row.Data.Description.Value
                };

                site.AddDoorGroup(doorGroup);
            }

            siteService.Update(site);

            // The fresh row reflects the saved id and starts with no pending edits, so
            // HandlePendingEdits can clear the global flag.
            TableRows = TableRows?.Replace(row, new RowEditViewModel(doorGroup));
            await notificationMessageService.SuccessAsync(localizer["DoorGroupStoreSuccess", doorGroup.Id]);

            row.Editable = false;
            StateHasChanged();
            HandlePendingEdits();
        }
        catch (ServiceException exception)
        {
            logger.LogError(exception, localizer["StoreSiteException"]);
            await notificationMessageService.ErrorAsync(exception.Message);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, localizer["StoreSiteException"]);
            await notificationMessageService.ErrorAsync(localizer["StoreSiteException"]);
        }
    }

    /// <summary>
    /// Restoring from the service discards typed changes: an existing group gets a row rebuilt from
    /// stored values, and an unsaved new row is removed.
    /// </summary>
    private void DoorGroupCancel((IRow, Func<FluentValidationValidator>)? item)
    {
        IsEditPending = false;

        Site site = siteService.Get(SiteId);

        if (item?.Item1 is RowEditViewModel row)
        {
            DoorGroup? doorGroup = site.DoorGroups.FirstOrDefault(a => row.Equals(a));

            if (doorGroup != null)
            {
                TableRows = TableRows?.Replace(row, new RowEditViewModel(doorGroup));
                row.Editable = false;
            }
            else
            {
                TableRows = TableRows?.Remove(row);
            }

            StateHasChanged();
            HandlePendingEdits();
        }
    }

    private void HandlePendingEdits()
    {
        // The == false check leaves the flag untouched when TableRows is null.
        if (TableRows?.Any(a => a.HasPendingEdits()) == false)
        {
            ApplicationInformation.FormHasPendingEdits = false;
        }
    }

    /// <summary>
    /// Disabled and Ascending are mutable; SortRows and InitializeDoorGroups update them in place
    /// on the shared Header instances.
    /// </summary>
    public record Header(string Title, bool Sortable, EventCallback<HeaderClickEventArgs>? OnClick = default) : IHeader
    {
        public bool Disabled { get; set; } = true;

        public bool Ascending { get; set; } = true;
    }

    public record Column(string Key, Header Header, IEditable Editable, int Width, bool Truncate, bool RowAction) : IColumn
    {
        /// <summary>
        /// Exposes the typed Header through the IHeader interface.
        /// </summary>
        IHeader IColumn.Header => Header;
    }

    /// <summary>
    /// Adapts one door group to a table row. It compares equal to a DoorGroup when their Ids match.
    /// </summary>
    public class RowEditViewModel : IRow, IEquatable<DoorGroup>
    {
        private readonly DoorGroup? doorGroup;
        private bool formHasPendingEdits;

        public RowEditViewModel(DoorGroup? doorGroup = null)
        {
            // A null argument becomes a new DoorGroup, so Source is never null.
            this.doorGroup = doorGroup ?? new DoorGroup();

            // Id 0 is shown as null so new rows start with an empty id cell.
            Data = new RowCells(
                this.doorGroup.Id != 0 ? this.doorGroup.Id.ToString() : null,
                this.doorGroup.Name,
                this.doorGroup.Description);

            // Subscribes to all three cells so any value change marks this row as pending.
            Data.RegisterListener(this);
        }

        public bool Editable { get; set; }

        public bool Checked => false;

        public DoorGroup? Source => doorGroup;

        public RowCells Data { get; private set; }

        /// <summary>
        /// Sets both the row flag and the global flag. The row flag is never reset here; a saved or
        /// cancelled row is replaced instead.
        /// </summary>
        public void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            formHasPendingEdits = true;
            ApplicationInformation.FormHasPendingEdits = true;
        }

        public bool HasPendingEdits()
        {
            return formHasPendingEdits;
        }

        public bool Equals(DoorGroup? doorGroup)
        {
            return this.doorGroup?.Id == doorGroup?.Id;
        }
    }

    public class CellParameter : INotifyPropertyChanged
    {
        private string? val;

        /// <summary>
        /// Private; instances are only created through the implicit conversion from string.
        /// </summary>
        private CellParameter(string? value)
        {
            Value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged = default!;

        public string? Value
        {
            get => val;

            set
            {
                val = value;

                // Raises on every assignment, even when the value is unchanged.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public static implicit operator CellParameter(string? value)
        {
            return new CellParameter(value);
        }
    }

    public class RowCells
    {
        private readonly Dictionary<string, CellParameter> cellDict;

        public RowCells(string? id, string? name, string? description)
        {
            // The initializer relies on the implicit string-to-CellParameter conversion for each
            // entry.
            cellDict = new ()
                       {
                           { "id", id },
                           { "name", name },
                           { "description", description }
                       };
        }

        public IReadOnlyDictionary<string, CellParameter> Cells => cellDict;

        public CellParameter Id => cellDict["id"];

        public CellParameter Name => cellDict["name"];

        public CellParameter Description => cellDict["description"];

        public void RegisterListener(RowEditViewModel vm)
        {
            Id.PropertyChanged += vm.OnPropertyChanged;
            Name.PropertyChanged += vm.OnPropertyChanged;
            Description.PropertyChanged += vm.OnPropertyChanged;
        }
    }

    private class DoorGroupOrderComparer : IComparer<string?>
    {
        private readonly string key;

        public DoorGroupOrderComparer(string key)
        {
            this.key = key;
        }

        /// <summary>
        /// For the id key, both values are compared as integers when both parse, e.g. 9 &lt; 10.
        /// Otherwise, or for other keys, ordinal comparison is used, where "10" &lt; "9" and null
        /// sorts first.
        /// </summary>
        public int Compare(string? x, string? y)
        {
            if (key == "id")
            {
                if (int.TryParse(x, out int result1) && int.TryParse(y, out int result2))
                {
                    return result1.CompareTo(result2);
                }
            }

            return string.Compare(x, y, StringComparison.Ordinal);
        }
    }
}
