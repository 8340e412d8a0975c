using System.Xml.Linq;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Strategies;

/// <summary>
/// Applies a host system import to the local data.
/// </summary>
internal interface IImportStrategy : IStrategyBase
{
    /// <summary>
    /// Reads the given XML file and syncs the data with the current database.
    /// </summary>
    /// <param name="importRootElement">The root element containing the entire import.</param>
    void Import(XElement importRootElement);
}
