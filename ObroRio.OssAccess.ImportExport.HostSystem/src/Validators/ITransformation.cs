using System.Xml.Linq;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Validators;

/// <summary>
/// A document change applied in place, with no new document returned.
/// </summary>
internal interface ITransformation
{
    /// <summary>
    /// Transform XML document.
    /// </summary>
    /// <param name="document">XML document to be transformed.</param>
    void Transform(XDocument document);
}
