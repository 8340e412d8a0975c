/*
 * Provides a fast grid with one row per medium and one column per component access entry, plus a
 * leading column. Cells are built only when first requested and are cached by (row, column) until
 * the filter time changes. Column 0 shows a fixed blank image and stays frozen. Every other cell
 * shows an image for the access status, computed against the optional filter time and the
 * component's calendar, with a tooltip of medium and component details. Setting FilterDateTime
 * clears the cache and asks the attached view to redraw, so every cell is rebuilt with the new
 * status.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FastWpfGrid;
using GalaSoft.MvvmLight.CommandWpf;
using GalleTec.Utility.Core.Collections;
using EntryPoint = ObroRio.EasyAccess.Common.Localization.Model.EntryPoint;
using Medium = ObroRio.EasyAccess.Common.Localization.Model.Medium;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.AccessRights.ViewModels {
  public class AccessRightsFastGridViewModel : ViewModelBase, IFastGridModel {
    private readonly IList<MediumAccessInfo> allMediumAccesses;
    /// <summary>
    /// Keyed by a (row, column) tuple; a missing entry is built through CreateCell on first lookup
    /// and kept until FilterDateTime changes.
    /// </summary>
    private readonly LazyCache<Tuple<int, int>, IFastGridCell> cellCache;
    /// <summary>
    /// One instance is returned for frozen rows, hidden rows and hidden columns alike.
    /// </summary>
    private readonly HashSet<int> emptyHashSet = new HashSet<int>();
    /// <summary>
    /// Column 0 is the leading column that CreateCell fills with the row header block.
    /// </summary>
    private readonly HashSet<int> frozenColumns = new HashSet<int> { 0 };
    private DateTime? filterDateTime;
    private IFastGridView currentView;

    public AccessRightsFastGridViewModel(IList<MediumAccessInfo> allMediumAccesses)
    {
      this.allMediumAccesses = allMediumAccesses;
      this.cellCache = new LazyCache<Tuple<int, int>, IFastGridCell>(t => this.CreateCell(t.Item1, t.Item2));
    }

    public DateTime? FilterDateTime
    {
      get { return this.filterDateTime; }
      set
      {
        // Set returns false when the value is unchanged, so assigning the current time again
        // neither clears the cache nor redraws.
        if (this.Set(ref this.filterDateTime, value)) {
          // Cached cells hold images computed for the old filter time; without clearing, the
          // refresh would redraw stale statuses.
          this.cellCache.Clear();
          this.currentView?.NotifyRefresh();
        }
      }
    }

    /// <summary>
    /// The count is taken from the first row, so each row should have as many access entries.
    /// Example: 3 media with 5 entries each give 6 columns. With no media the grid still reports
    /// the single leading column.
    /// </summary>
    public int ColumnCount => this.allMediumAccesses.Count == 0 ? 1 : this.allMediumAccesses[0].AccessInfos.Count + 1;

    public int RowCount => this.allMediumAccesses.Count;

    public HashSet<int> GetFrozenRows(IFastGridView view) {
      return this.emptyHashSet;
    }

    public IFastGridCell GetCell(IFastGridView grid, int row, int column)
    {
      // Negative indices return no cell instead of reaching the cache and indexing the list.
      if (row < 0 || column < 0)
        return null;

      return this.cellCache[Tuple.Create(row, column)];
    }

    private IFastGridCell CreateCell(int row, int column)
    {
      // The leading column shows only the fixed blank block and has no tooltip.
      if (column == 0)
        return new FastGridCellImpl { SetBlocks = new[] { RowHeader } };

      var rowInfo = this.allMediumAccesses[row];
      // Columns are shifted by one for the leading column, so column 3 reads AccessInfos[2].
      var compAccessInfo = rowInfo.AccessInfos[column - 1];
      var acBlock = this.GetImageBlock(compAccessInfo.AccessInfo, compAccessInfo.Component.Calendar);
      var text = new StringBuilder();
      // The tooltip has a medium code line and optional designation lines, then a blank line, the
      // cylinder code and optional door and room lines. Null or empty values are skipped.
      text.Append("MC ").Append(rowInfo.Medium.MediumCode).AppendLine();

      // The medium must be a Data.Model.Media.Medium, otherwise this cast throws.
      var designationCode = ((Data.Model.Media.Medium) rowInfo.Medium).Designation?.Code;
      if (!string.IsNullOrEmpty(designationCode)) {
        text.Append(Medium.PropertyNames.DesignationCode).Append(": ").AppendLine(designationCode);
      }

      var designationName = ((Data.Model.Media.Medium) rowInfo.Medium).Designation?.Name;
      if (!string.IsNullOrEmpty(designationName)) {
        text.Append(Medium.PropertyNames.DesignationName).Append(": ").AppendLine(designationName);
      }

      text.AppendLine().Append("SC ").Append(compAccessInfo.Component.CylinderCode);

      var doorNumber = compAccessInfo.EntryPoint?.DoorNumber;
      if (!string.IsNullOrEmpty(doorNumber)) {
        text.AppendLine().Append(EntryPoint.PropertyNames.DoorNumber).Append(": ").Append(doorNumber);
      }

      var roomName = compAccessInfo.EntryPoint?.RoomName;
      if (!string.IsNullOrEmpty(roomName)) {
        text.AppendLine().Append(EntryPoint.PropertyNames.RoomName).Append(": ").Append(roomName);
      }

      return new FastGridCellImpl {
        SetBlocks = new[] { acBlock },
        ToolTipVisibility = TooltipVisibilityMode.Always,
        ToolTipText = text.ToString()
      };
    }

    public IFastGridCell GetRowHeader(IFastGridView view, int row) {
      return null;
    }

    public IFastGridCell GetColumnHeader(IFastGridView view, int column) {
      return null;
    }

    public IFastGridCell GetGridHeader(IFastGridView view) {
      return null;
    }

    public void AttachView(IFastGridView view) {
      this.currentView = view;
    }

    public void DetachView(IFastGridView view) {
      if (ReferenceEquals(this.currentView, view)) {
        this.currentView = null;
      }
    }

    public void HandleCommand(IFastGridView view, FastGridCellAddress address, object commandParameter) {
    }

    public HashSet<int> GetHiddenColumns(IFastGridView view)
    {
      return this.emptyHashSet;
    }

    public HashSet<int> GetFrozenColumns(IFastGridView view) {
      return this.frozenColumns;
    }

    public HashSet<int> GetHiddenRows(IFastGridView view) {
      return this.emptyHashSet;
    }

    /// <summary>
    /// The image is two pixels narrower than the given width and always 20 high. The default 21
    /// gives 19, and the row header's 23 gives 21.
    /// </summary>
    private static FastGridBlockImpl CreateBlock(string imageName, int width = 21)
    {
      return new FastGridBlockImpl {
        BlockType = FastGridBlockType.Image,
        ImageHeight = 20,
        ImageWidth = width - 2,
        ImageSource = "Images/" + imageName,
      };
    }

    private FastGridBlockImpl GetImageBlock(AccessInfo accessInfo,
      Data.Model.Calendars.Calendar calendar)
    {
      // The status is computed against the filter time, if one is set, and the component's
      // calendar. Unknown statuses are drawn like NoAccess.
      var filter = new TimedAccessStatusFilter(this.FilterDateTime, calendar);
      switch (filter.ComputeAccessRightStatus(accessInfo)) {
        case AccessRightStatus.NoAccess:
          return Empty;
        case AccessRightStatus.Allowed:
          return Granted;
        case AccessRightStatus.TimeLimited:
          return Timed;
        case AccessRightStatus.Denied:
          return Denied;
        default:
          return Empty;
      }
    }

    #region ResourceElements

    /// <summary>
    /// These blocks are static, so all cells of all grid instances share the same few objects.
    /// </summary>
    private static readonly FastGridBlockImpl RowHeader = CreateBlock("access-empty-20.png", 23);

    private static readonly FastGridBlockImpl Empty = CreateBlock("access-empty-20.png");

    private static readonly FastGridBlockImpl Granted = CreateBlock("access-granted-20.png");

    private static readonly FastGridBlockImpl Denied = CreateBlock("access-denied-20.png");

    private static readonly FastGridBlockImpl Timed = CreateBlock("access-timed-20.png");

    #endregion ResourceElements
  }
}
