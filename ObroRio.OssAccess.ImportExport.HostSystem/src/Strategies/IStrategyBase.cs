using System.Xml.Linq;
using System.Xml.Schema;
using ObroRio.OssAccess.ImportExport.HostSystem.Validators;

#pragma warning disable CA1716

namespace ObroRio.OssAccess.ImportExport.HostSystem.Strategies;

/// <summary>
/// Shared by import and export strategies so that both validate through the same pluggable
/// validators.
/// </summary>
internal interface IStrategyBase
{
    /// <summary>
    /// Calls validation for XML doc given.
    /// </summary>
    /// <param name="document">XML document to be validated.</param>
    void Validate(XDocument document);

    /// <summary>
    /// Adds a custom validator.
    /// </summary>
    /// <param name="validator">An implementation of <see cref="IValidator"/> to add.</param>
    void AddValidator(IValidator validator);
}
