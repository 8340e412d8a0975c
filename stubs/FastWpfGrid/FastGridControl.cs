// Stand-in for FastWpfGrid: the grid control. It attaches its model and keeps the current cell, but
// draws nothing, so it never scrolls and no point lies on a cell.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FastWpfGrid
{
    public class FastGridControl : Control, IFastGridView
    {
        private IFastGridModel model;
        private FastGridCellAddress currentCell;

        /// <summary>Row background colours, repeated down the grid.</summary>
        public Color[] AlternatingColors { get; set; }

        /// <summary>The model shown; setting it detaches the old model and attaches the new one.</summary>
        public IFastGridModel Model
        {
            get { return model; }
            set
            {
                if (ReferenceEquals(model, value)) return;
                model?.DetachView(this);
                model = value;
                model?.AttachView(this);
                NotifyRefresh();
            }
        }

        public int FirstVisibleRowScrollIndex { get; private set; }

        public int FirstVisibleColumnScrollIndex { get; private set; }

        /// <summary>Rows on screen: all of the model's, as the stand-in does not page.</summary>
        public int VisibleRowCount
        {
            get { return model?.RowCount ?? 0; }
        }

        public int VisibleColumnCount
        {
            get { return model?.ColumnCount ?? 0; }
        }

        /// <summary>The focused cell; changing it changes the selection.</summary>
        public FastGridCellAddress CurrentCell
        {
            get { return currentCell; }
            set
            {
                if (Equals(currentCell, value)) return;
                currentCell = value;
                SelectedCellsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ScrolledModelRows;

        public event EventHandler ScrolledModelColumns;

        public event EventHandler SelectedCellsChanged;

        /// <summary>The selected cells in model coordinates: the current cell.</summary>
        public IEnumerable<FastGridCellAddress> GetSelectedModelCells()
        {
            if (currentCell.IsCell) yield return currentCell;
        }

        /// <summary>The cell at a point of the control; nothing is laid out, so no cell.</summary>
        public FastGridCellAddress GetCellAddress(Point point)
        {
            return FastGridCellAddress.Empty;
        }

        public void NotifyRefresh()
        {
            InvalidateVisual();
        }

        public void NotifyRowArrangeChanged()
        {
            InvalidateVisual();
        }

        public void NotifyColumnArrangeChanged()
        {
            InvalidateVisual();
        }
    }
}
