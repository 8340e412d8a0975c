using System.Xml.Linq;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Strategies;

/// <summary>
/// Builds the XML documents sent back to the host system.
/// </summary>
internal interface IExportStrategy : IStrategyBase
{
    /// <summary>
    /// Generate the default export (this is a variant for complete export).
    /// </summary>
    /// <returns>The default export to use for exporting a full list of doors and door groups.</returns>
    XDocument GenerateFullExportDocument();

    /// <summary>
    /// Generate a partial export by using a given Import as its basis.
    /// </summary>
    /// <param name="importRootElement">The root element of the import to use as a basis for the export.</param>
    /// <returns>A variation of the standard export that updates results.</returns>
    XDocument GenerateResultsExportDocument(XElement importRootElement);

    /// <summary>
    /// This function will return an XML document generated based on setup logs.
    /// </summary>
    /// <returns>The XML document generated based on setup information.</returns>
    XDocument GenerateEventsExportDocument();
}
