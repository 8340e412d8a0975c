/*
 * Writes the access-rights grid into an Excel workbook through ClosedXML, as a matrix with media
 * as rows and electronic components as columns. ExportTo creates the workbook and CreateSheet
 * fills one sheet in a fixed order: the component header block, then the medium titles and data
 * rows, then borders, column widths and frozen panes. Medium properties fill the leftmost
 * NumRowHeaders sheet columns, and component properties run down the top NumColumnHeaders rows, so
 * the two header blocks meet at row NumColumnHeaders + 1, column NumRowHeaders + 1. The grid
 * filter decides which media and components appear and in what order, and FilterRows and
 * FilterColumns map its visible indexes back to the view model's lists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;
using ObroRio.EasyAccess.Common.Localization.Model.Medium;
using ObroRio.EasyAccess.Common.Localization.Presentation.AccessRights;
using ObroRio.EasyAccess.Common.Localization.Presentation.AccessRights.Navigation;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Presentation.AccessRights.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.AccessRights.Views
{
  internal class AccessGridExporter
  {
    /// <summary>
    /// Every fifth row and column, counted from the title row and title column, gets a medium
    /// border line.
    /// </summary>
    private const int ThickLineInterval = 5;

    private readonly AccessRightsGridViewModel viewModel;
    private readonly IGridFilter filter;

    private readonly IReadOnlyList<ExportColumn<MediumItemViewModel>> mediumColumns;
    private readonly IReadOnlyList<ExportColumn<ElectronicComponentViewModel>> componentColumns;
    private readonly string lockingplanNumber;

    /// <summary>
    /// Component columns A, B, C are stored as C, B, A, so A lands in sheet row 3, directly above
    /// the medium title row 4.
    /// </summary>
    public AccessGridExporter(AccessRightsGridViewModel viewModel, IGridFilter filter, IReadOnlyList<ExportColumn<MediumItemViewModel>> mediumColumns, IReadOnlyList<ExportColumn<ElectronicComponentViewModel>> componentColumns, string lockingplanNumber)
    {
      this.viewModel = viewModel;
      this.filter = filter;

      this.mediumColumns = mediumColumns;
      //Reordering columns so that there is a better visual connection to rows
      this.componentColumns = componentColumns.Reverse().ToList();
      this.lockingplanNumber = lockingplanNumber;
    }

    /// <summary>
    /// Number of sheet columns on the left that hold medium properties, one per medium export
    /// column.
    /// </summary>
    private int NumRowHeaders { get { return mediumColumns.Count; } }

    /// <summary>
    /// Number of sheet rows at the top that hold component properties, one per component export
    /// column.
    /// </summary>
    private int NumColumnHeaders { get { return componentColumns.Count; } }

    public void ExportTo(string filename)
    {
      using (var workbook = new XLWorkbook())
      {
        // Trim strips any leading or trailing square brackets from the localized name.
        var sheetName = NavigationStrings.AccessRightsListItem.Trim('[', ']');
        CreateSheet(workbook, sheetName);
        workbook.SaveAs(filename);
      }
    }

    private void CreateSheet(XLWorkbook workbook, string sheetName)
    {
      var worksheet = workbook.Worksheets.Add(sheetName);
      // With no visible rows or no visible columns the sheet stays empty, but the workbook is
      // still saved.
      if (filter.RowCount == 0 || filter.ColumnCount == 0)
        return;

      AddHeaderRows(worksheet);

      AddDataRows(worksheet);

      AddCellBorders(worksheet);

      worksheet.Columns().AdjustToContents();
      worksheet.SheetView.Freeze(NumRowHeaders + 1, NumColumnHeaders + 1);
    }

    private void AddHeaderRows(IXLWorksheet worksheet)
    {
      // The title spans the medium header columns of row 1.
      var headerRange = worksheet.Range(1, 1, 1, NumRowHeaders).Merge();
      headerRange.Style.Font.FontSize = 14;
      headerRange.Style.Font.Bold = true;
      worksheet.Cell(1, 1).Value = string.Format("{0} {1}", PropertyNames.LockingPlanNumber, lockingplanNumber);

      // Row 2 shows the point in time only when the access rights are filtered by a date.
      if (viewModel.AccessRights.FilterDateTime != null)
      {
        var accessDateTitleCell = worksheet.Cell(2, 1);
        accessDateTitleCell.Value = AccessRightStrings.PointInTime + ":";
        accessDateTitleCell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
        accessDateTitleCell.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;

        var accessDateValueRange = worksheet.Range(2, 2, 2, NumRowHeaders).Merge();
        accessDateValueRange.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
        accessDateValueRange.Style.Alignment.Vertical = XLAlignmentVerticalValues.Top;
        var accessDateCell = worksheet.Cell(2, 2);
        accessDateCell.Value = viewModel.AccessRights.FilterDateTime.Value;
      }

      // Cell takes the row first, so here `row` walks sheet columns and `column` walks sheet rows:
      // component properties run top-down, with their titles in column NumRowHeaders + 1.
      int row = NumRowHeaders + 1;
      int column = 1;
      foreach (var componentColumn in componentColumns)
        worksheet.Cell(column++, row).Value = componentColumn.Title;
      worksheet.Range(1, row, NumColumnHeaders, row).Style.Font.Bold = true;

      // Each visible component then fills the next sheet column, in the grid's visible order.
      foreach (var component in FilterColumns(viewModel.Components))
      {
        row++;
        column = 1;
        foreach (var componentColumn in componentColumns)
          worksheet.Cell(column++, row).Value = componentColumn.GetValue(component);
      }

      // Rotates rows 1 to NumColumnHeaders, from the title column through the last component
      // column, so the text reads vertically.
      worksheet.Range(1, NumRowHeaders + 1, NumColumnHeaders, NumRowHeaders + 1 + filter.ColumnCount).Style.Alignment.TextRotation = 90;
    }

    private void AddDataRows(IXLWorksheet worksheet)
    {
      // Medium titles go in the row just below the component header block, and data rows follow,
      // so with 3 component columns the titles are in row 4 and the first medium is in row 5.
      int row = NumColumnHeaders + 1;
      int column = 1;
      foreach (var mediumColumn in mediumColumns)
        worksheet.Cell(row, column++).Value = mediumColumn.Title;
      worksheet.Range(row, 1, row, NumRowHeaders).Style.Font.Bold = true;

      var filteredAccessRights = FilterRows(viewModel.MediumAccesses);
      var filteredMedia = FilterRows(viewModel.Media);
      // Access entries and media are paired by their filtered position, so both view model lists
      // must hold the same media in the same order.
      for (int rowIndex = 0; rowIndex < filteredAccessRights.Count(); rowIndex++)
      {
        var mediumAccess = filteredAccessRights.ElementAt(rowIndex);
        var medium = filteredMedia.ElementAt(rowIndex);
        AddDataRow(worksheet, mediumAccess, medium, ++row);
      }

      // Both ranges span the title row plus RowCount data rows.
      var rows = worksheet.Range(NumColumnHeaders + 1, 1, NumColumnHeaders + 1 + filter.RowCount, NumRowHeaders);
      rows.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
      var columns = worksheet.Range(NumColumnHeaders + 1,  NumRowHeaders + 1, NumColumnHeaders + 1 + filter.RowCount, NumRowHeaders + 1 + filter.ColumnCount);
      columns.Style.Font.Bold = true;
      columns.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
    }

    private void AddDataRow(IXLWorksheet worksheet, MediumAccessInfo mediumAccess, MediumItemViewModel medium, int rowIndex)
    {
      int columnIndex = 1;
      foreach (var mediumColumn in mediumColumns)
        worksheet.Cell(rowIndex, columnIndex++).Value = mediumColumn.GetValue(medium);

      // Skips the component title column so the first access mark lands in column NumRowHeaders +
      // 2, under the first visible component.
      columnIndex++;

      foreach (var accessInfo in FilterColumns(mediumAccess.AccessInfos))
      {
        var cell = worksheet.Cell(rowIndex, columnIndex++);
        // This local `filter` shadows the grid filter field; it evaluates the access for the
        // chosen point in time against the component's calendar.
        var filter = new TimedAccessStatusFilter(viewModel.AccessRights.FilterDateTime, accessInfo.Component.Calendar);
        // Any status other than the three handled leaves the cell empty.
        switch (filter.ComputeAccessRightStatus(accessInfo.AccessInfo))
        {
          case AccessRightStatus.Allowed:
            cell.Value = "X";
            break;
          case AccessRightStatus.TimeLimited:
            cell.Value = "T";
            cell.Style.Font.FontColor = XLColor.DarkOrange;
            break;
          case AccessRightStatus.Denied:
            cell.Value = "O";
            cell.Style.Font.FontColor = XLColor.Red;
            break;
        }
      }
    }

    private void AddCellBorders(IXLWorksheet worksheet)
    {
      var firstRow = NumColumnHeaders + 1;
      var firstColumn = NumRowHeaders + 1;
      // With 3 component columns and 12 visible media, firstRow is 4 and lastRow 16, so thick
      // lines fall under rows 4, 9 and 14.
      var lastRow = firstRow + filter.RowCount;
      var lastColumn = firstColumn + filter.ColumnCount;
      // Hair lines separate the cells of the medium header block and of the component header and
      // access block.
      worksheet.Range(firstRow, 1, lastRow, firstColumn).Style.Border.InsideBorder = XLBorderStyleValues.Hair;
      worksheet.Range(1, firstColumn, lastRow, lastColumn).Style.Border.InsideBorder = XLBorderStyleValues.Hair;

      for (int row = firstRow; row <= lastRow; row += ThickLineInterval)
        worksheet.Range(row, 1, row, lastColumn).Style.Border.BottomBorder = XLBorderStyleValues.Medium;
      for (int column = firstColumn; column <= lastColumn; column += ThickLineInterval)
        worksheet.Range(1, column, lastRow, column).Style.Border.RightBorder = XLBorderStyleValues.Medium;
    }

    /// <summary>
    /// Yields the list's items in the grid's visible column order by mapping each visible index to
    /// its source index; it is lazy, so each enumeration reads the filter anew.
    /// </summary>
    private IEnumerable<T> FilterColumns<T>(IList<T> list)
    {
      int columnCount = filter.ColumnCount;
      for (int i = 0; i < columnCount; i++)
        yield return list[filter.GetSourceColumn(i)];
    }

    /// <summary>
    /// Maps visible rows to source rows in the same way.
    /// </summary>
    private IEnumerable<T> FilterRows<T>(IList<T> list)
    {
      int rowCount = filter.RowCount;
      for (int i = 0; i < rowCount; i++)
        yield return list[filter.GetSourceRow(i)];
    }
  }
}
