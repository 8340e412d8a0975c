// Stand-in for FastWpfGrid: the model and view contracts of the grid and its cell address.
using System.Collections.Generic;

namespace FastWpfGrid
{
    /// <summary>Where a grid asks its model for cells: data cells, headers and hidden or frozen lines.</summary>
    public interface IFastGridModel
    {
        int ColumnCount { get; }

        int RowCount { get; }

        IFastGridCell GetCell(IFastGridView view, int row, int column);

        IFastGridCell GetRowHeader(IFastGridView view, int row);

        IFastGridCell GetColumnHeader(IFastGridView view, int column);

        IFastGridCell GetGridHeader(IFastGridView view);

        void AttachView(IFastGridView view);

        void DetachView(IFastGridView view);

        void HandleCommand(IFastGridView view, FastGridCellAddress address, object commandParameter);

        HashSet<int> GetHiddenColumns(IFastGridView view);

        HashSet<int> GetFrozenColumns(IFastGridView view);

        HashSet<int> GetHiddenRows(IFastGridView view);

        HashSet<int> GetFrozenRows(IFastGridView view);
    }

    /// <summary>What a model may ask of the grid showing it.</summary>
    public interface IFastGridView
    {
        void NotifyRefresh();

        void NotifyRowArrangeChanged();

        void NotifyColumnArrangeChanged();
    }

    /// <summary>A cell (or header) of the grid: its blocks and tooltip.</summary>
    public interface IFastGridCell
    {
        int BlockCount { get; }

        IFastGridCellBlock GetBlock(int blockIndex);

        string ToolTipText { get; }

        TooltipVisibilityMode ToolTipVisibility { get; }
    }

    /// <summary>A piece of a cell's content: an image (by resource path and size) or text.</summary>
    public interface IFastGridCellBlock
    {
        FastGridBlockType BlockType { get; }

        string ImageSource { get; }

        int ImageWidth { get; }

        int ImageHeight { get; }
    }

    public enum FastGridBlockType
    {
        Text,
        Image
    }

    public enum TooltipVisibilityMode
    {
        Always,
        OnlyWhenTrimmed
    }

    /// <summary>
    /// A position in the grid: row and column in model coordinates, either null for a header line;
    /// IsGridHeader marks the top-left corner.
    /// </summary>
    public struct FastGridCellAddress
    {
        public static readonly FastGridCellAddress Empty = new FastGridCellAddress();

        public FastGridCellAddress(int? row, int? column, bool isGridHeader = false)
        {
            Row = row;
            Column = column;
            IsGridHeader = isGridHeader;
        }

        public int? Row { get; }

        public int? Column { get; }

        public bool IsGridHeader { get; }

        /// <summary>A data cell: both row and column are set.</summary>
        public bool IsCell
        {
            get { return Row.HasValue && Column.HasValue; }
        }
    }
}
