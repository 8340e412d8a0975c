namespace ObroRio.OssAccess.UI.Duotones.Molecules.Table;

/// <summary>
/// A table column: the cell key of its rows, its header, how its cells are edited (null: not at
/// all), its width class and whether the row actions follow it.
/// </summary>
public interface IColumn
{
    string Key { get; }

    IHeader Header { get; }

    IEditable? Editable { get; }

    int Width { get; }

    bool Truncate { get; }

    bool RowAction { get; }
}

public interface IHeader
{
    string Title { get; }

    bool Sortable { get; }

    bool Disabled { get; }

    bool Ascending { get; }

    EventCallback<HeaderClickEventArgs>? OnClick { get; }
}

public interface IRow
{
    bool Editable { get; }

    bool Checked { get; }
}

public interface IEditable
{
    EditableType Type { get; }

    string Placeholder { get; }
}

public enum EditableType
{
    Input,
    TextArea,

    /// <summary>
    /// A single-line text cell, edited in the input.
    /// </summary>
    Text = Input
}
