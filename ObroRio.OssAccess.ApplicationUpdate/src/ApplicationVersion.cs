using System;
using System.Collections.Generic;

namespace ObroRio.OssAccess.ApplicationUpdate;

public record ApplicationVersion(int Major, int Minor, int Patch, int Build, string DebugHash=null)
{
    /// <summary>
    /// These operators order by Major, Minor, Patch and Build only, so two versions differing just
    /// in DebugHash are both &lt;= and &gt;= each other while record equality still tells them
    /// apart.
    /// </summary>
    public static bool operator <(ApplicationVersion a, ApplicationVersion b)
    {
        return a.CompareTo(b) < 0;
    }
    public static bool operator >(ApplicationVersion a, ApplicationVersion b)
    {
        return a.CompareTo(b) > 0;
    }
    public static bool operator <=(ApplicationVersion a, ApplicationVersion b)
    {
        return a.CompareTo(b) <= 0;
    }
    public static bool operator >=(ApplicationVersion a, ApplicationVersion b)
    {
        return a.CompareTo(b) >= 0;
    }

    public override string ToString()
    {
        return $"{Major}.{Minor}.{Patch}.{Build}{(DebugHash != null ? "+" + DebugHash : string.Empty)}";
    }

    private int CompareTo(ApplicationVersion b)
    {
        if (this.Major != b.Major)
            return this.Major.CompareTo(b.Major);
        if (this.Minor != b.Minor)
            return this.Minor.CompareTo(b.Minor);
        if (this.Patch != b.Patch)
            return this.Patch.CompareTo(b.Patch);
        if (this.Build != b.Build)
            return this.Build.CompareTo(b.Build);

        return 0;
    }

    public static ApplicationVersion Parse(string version)
    {
        string debugHash = null;
        var components = new List<int>();
        var versionParts = version.Split('+');
        if (versionParts.Length > 1)
        {
            debugHash = versionParts[1];
        }
        var numericVersion = versionParts[0];
        foreach (var component in numericVersion.Split('.'))
        {
            // A part that is not an integer counts as 0, so "1.x.3.4" parses as 1.0.3.4.
            if (int.TryParse(component, out int number))
            {
                components.Add(number);
            }
            else
            {
                components.Add(0);
            }
        }
        // Exactly four dot-separated parts are required, so "1.2.3" throws.
        if (components.Count != 4)
        {
            throw new ArgumentException("Invalid version format. Must be provided in the format X.Y.Z.B but was " + version);
        }
        return new ApplicationVersion(components[0], components[1], components[2], components[3],debugHash);
    }
}
