/*
 * Wraps one value of type T with Source and Target flags and a DataMaster string, converts to and
 * from T, and compares instances by Value alone.
 */
namespace ObroRio.OssAccess.Presentation.Projects.Types;

public class DiffTableDataValueType<T> : IEquatable<DiffTableDataValueType<T>>
{
    protected DiffTableDataValueType(T value)
    {
        Value = value;
    }

    public bool Source { get; set; } = false;
    public bool Target { get; set; } = false;
    public string DataMaster { get; set; }
    public T Value { get; set; }

    /// <summary>
    /// Assigning a bare T, such as 5, gives Value 5 with both flags false and DataMaster unset.
    /// </summary>
    public static implicit operator DiffTableDataValueType<T>(T value)
    {
        return new DiffTableDataValueType<T>(
            value);
    }

    public static explicit operator T(DiffTableDataValueType<T> value)
    {
        return value.Value;
    }

    /// <summary>
    /// Value is default(T): 0 for int, null for reference types.
    /// </summary>
    public static DiffTableDataValueType<T> Create()
    {
        return new DiffTableDataValueType<T>(
            default);
    }

    public override string? ToString()
    {
        // Returns null rather than throwing when Value is null.
        return Value?.ToString();
    }

    public virtual bool Equals(
        DiffTableDataValueType<T>? other)
    {
        if (other is null)
        {
            return false;
        }
        else
        {
            // Source, Target and DataMaster are ignored, so wrappers differing only in those are
            // equal.
            return ReferenceEquals(
                this,
                other) ||
                EqualityComparer<T>.Default.Equals(
                    Value,
                    other.Value);
        }
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DiffTableDataValueType<T>);
    }

    public override int GetHashCode()
    {
        // A shared constant hash stays consistent with the Value-only equality.
        return 0;
    }

}
