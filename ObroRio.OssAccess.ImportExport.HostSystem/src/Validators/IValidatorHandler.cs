using System.Xml.Schema;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Validators;

/// <summary>
/// Supplies the callback that receives schema validation warnings and errors.
/// </summary>
internal interface IValidatorHandler
{
    /// <summary>
    /// Event handler for any exceptions that arise during the course of performing validation.
    /// </summary>
    ValidationEventHandler Handler { get; }
}
