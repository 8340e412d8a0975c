using System.Xml.Linq;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Validators;

/// <summary>
/// Checks a document and can also rewrite it in place.
/// </summary>
internal interface IValidator
{
    /// <summary>
    /// Generalized validation method for validation of a given <paramref name="document"/>.
    /// </summary>
    /// <param name="document">XML document to validate.</param>
    void Validate(XDocument document);

    /// <summary>
    /// Transform XML document.
    /// </summary>
    /// <param name="document">XML document to be transformed.</param>
    void Transform(XDocument document);
}
