/*
 * Wraps a list of door group typeahead items as a diff table value. Two lists count as equal when
 * base equality holds or when they hold the same Ids in any order, comparing items by Id alone.
 */
using ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead;

namespace ObroRio.OssAccess.Presentation.Projects.Types;

public class DiffTableDataValueListType<T> : DiffTableDataValueType<List<T>> where T : IDoorGroupTypeaheadItem
{
    protected DiffTableDataValueListType(List<T> value)
        : base(value)
    {
        Value = value;
    }

    public static DiffTableDataValueListType<T> Create()
    {
        // Starts from an empty list.
        return new DiffTableDataValueListType<T>(Array.Empty<T>().ToList());
    }

    public static implicit operator DiffTableDataValueListType<T>(List<T> value)
    {
        return new DiffTableDataValueListType<T>(value);
    }

    /// <summary>
    /// Both sides are sorted by Id before comparing, so [3, 1] equals [1, 3]. Duplicates count, so
    /// [1, 1] differs from [1]. A null other is compared as an empty sequence and so equals an
    /// empty Value.
    /// </summary>
    public override bool Equals(DiffTableDataValueType<List<T>>? other)
    {
        return base.Equals(other) ||
               Value
                   .OrderBy(a => a.Id)
                   .SequenceEqual(
                    other?.Value.OrderBy(a => a.Id) ?? Enumerable.Empty<T>(),
                    new DoorGroupsComparer());
    }

    #region Nested type: DoorGroupsComparer

    /// <summary>
    /// Compares items only by Id, and its hash code is built from Id to stay consistent with
    /// Equals.
    /// </summary>
    private class DoorGroupsComparer : IEqualityComparer<T>
    {
        #region IEqualityComparer<T> Members

        public bool Equals(T? x, T? y)
        {
            return x?.Id == y?.Id;
        }

        public int GetHashCode(T obj)
        {
            return obj.Id.GetHashCode();
        }

        #endregion
    }

    #endregion
}
