namespace ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead;

/// <summary>
/// How the typeahead input behaves; in the list modes the text cannot be typed.
/// </summary>
public enum TypeaheadMode
{
    Typeahead,
    List,
    TypeaheadList,
    Select,
    Single,
    Multiple,
    Flex
}

public interface IDoorGroupTypeaheadItem
{
    int Id { get; }

    string Name { get; }

    string Description { get; }
}

/// <summary>
/// An option with a key, its icon, its display value and a name.
/// </summary>
public interface IIconTypeaheadItem<T>
{
    T Key { get; }

    string Image { get; }

    string Value { get; }

    string Name { get; }
}
