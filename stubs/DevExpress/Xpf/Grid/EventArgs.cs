// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Grid): the event arguments and handlers of the grid
// events the project handles, with the members it reads and sets.
using System;
using System.Windows;
using DevExpress.XtraEditors.DXErrorProvider;

namespace DevExpress.Xpf.Grid
{
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public delegate void EditorEventHandler(object sender, EditorEventArgs e);

    public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);

    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; private set; }

        public object NewItem { get; private set; }
    }

    /// <summary>Arguments naming one row of a view by its data object.</summary>
    public class RowEventArgs : RoutedEventArgs
    {
        public RowEventArgs(object row)
        {
            Row = row;
        }

        public object Row { get; private set; }
    }

    /// <summary>Asks whether a row may do something (e.g. expand its details); Allow says yes or no.</summary>
    public class RowAllowEventArgs : RowEventArgs
    {
        public RowAllowEventArgs(object row)
            : base(row)
        {
            Allow = true;
        }

        public bool Allow { get; set; }
    }

    /// <summary>A cell: its row, column and value.</summary>
    public class CellValueEventArgs : RowEventArgs
    {
        public CellValueEventArgs(object row, ColumnBase column, object value)
            : base(row)
        {
            Column = column;
            Value = value;
        }

        public ColumnBase Column { get; private set; }

        public object Value { get; private set; }
    }

    public class CellValueChangedEventArgs : CellValueEventArgs
    {
        public CellValueChangedEventArgs(object row, ColumnBase column, object value)
            : base(row, column, value)
        {
        }
    }

    /// <summary>An in-place editor of a cell was shown or hidden.</summary>
    public class EditorEventArgs : RowEventArgs
    {
        public EditorEventArgs(object row, ColumnBase column)
            : base(row)
        {
            Column = column;
        }

        public ColumnBase Column { get; private set; }
    }

    public class ShowingEditorEventArgs : EditorEventArgs
    {
        public ShowingEditorEventArgs(object row, ColumnBase column)
            : base(row, column)
        {
        }

        public bool Cancel { get; set; }
    }

    public class FocusedColumnChangedEventArgs : RoutedEventArgs
    {
        public FocusedColumnChangedEventArgs(ColumnBase oldColumn, ColumnBase newColumn)
        {
            OldColumn = oldColumn;
            NewColumn = newColumn;
        }

        public ColumnBase OldColumn { get; private set; }

        public ColumnBase NewColumn { get; private set; }
    }

    /// <summary>
    /// Validation of an edited row: a handler sets IsValid (and an error text through SetError or
    /// ErrorContent); Handled stops further handlers.
    /// </summary>
    public class GridRowValidationEventArgs : RowEventArgs
    {
        public GridRowValidationEventArgs(object row)
            : base(row)
        {
            IsValid = true;
        }

        public bool IsValid { get; set; }

        public object ErrorContent { get; set; }

        public ErrorType ErrorType { get; set; }

        public void SetError(object errorContent, ErrorType errorType)
        {
            IsValid = false;
            ErrorContent = errorContent;
            ErrorType = errorType;
        }
    }

    public enum ExceptionMode
    {
        DisplayError,
        ThrowException,
        NoAction,
        Ignore
    }

    /// <summary>A row failed validation; ExceptionMode says what the grid does next.</summary>
    public class InvalidRowExceptionEventArgs : RowEventArgs
    {
        public InvalidRowExceptionEventArgs(object row, Exception exception)
            : base(row)
        {
            Exception = exception;
            ExceptionMode = ExceptionMode.DisplayError;
        }

        public Exception Exception { get; private set; }

        public ExceptionMode ExceptionMode { get; set; }
    }
}
