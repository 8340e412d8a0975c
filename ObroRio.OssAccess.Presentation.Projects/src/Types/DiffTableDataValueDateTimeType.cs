/*
 * Wraps a DateTime as a diff table value that converts implicitly from DateTime and explicitly
 * back. Its equality accepts a difference of up to three seconds in either direction.
 */
namespace ObroRio.OssAccess.Presentation.Projects.Types;

public class DiffTableDataValueDateTimeType : DiffTableDataValueType<DateTime>
{
    private static readonly int ValidRangeInSeconds = 3;

    protected DiffTableDataValueDateTimeType(DateTime value)
        : base(value)
    {
        Value = value;
    }

    public static DiffTableDataValueDateTimeType Create()
    {
        return new DiffTableDataValueDateTimeType(default(DateTime));
    }

    public static implicit operator DiffTableDataValueDateTimeType(DateTime value)
    {
        return new DiffTableDataValueDateTimeType(value);
    }

    public static explicit operator DateTime(DiffTableDataValueDateTimeType value)
    {
        return value.Value;
    }

    /// <summary>
    /// Both bounds are inclusive: 12:00:00 equals 12:00:03 but not 12:00:04. A null other makes the
    /// lifted comparison false.
    /// </summary>
    public override bool Equals(DiffTableDataValueType<DateTime>? other)
    {
        return other?.Value.Add(new TimeSpan(0, 0, ValidRangeInSeconds)) >= Value &&
               other.Value <= Value.Add(new TimeSpan(0, 0, ValidRangeInSeconds));
    }
}
