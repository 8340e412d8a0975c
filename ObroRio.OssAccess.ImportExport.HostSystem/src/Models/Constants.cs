using System.Xml.Linq;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

internal static class Constants
{
    public const string Version1 = "Version 1.0"; // SO 1.1 and the initial dev version of 1.2 and is deprecated
    public const string Version2 = "Version 2.0"; // SO 1.3
    /// <summary>
    /// Namespace of the Configuration root; ImportStrategyV1 passes its string form when
    /// deserializing.
    /// </summary>
    public static readonly XNamespace OssNs = "http://oss-so.com";
}
