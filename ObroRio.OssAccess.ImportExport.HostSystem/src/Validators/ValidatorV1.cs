/*
 * Checks a document against the embedded version 1.0 schema with no handler, so the first error
 * throws; Transform does nothing.
 */
using System.Xml.Linq;
using System.Xml.Schema;
using ObroRio.OssAccess.ImportExport.HostSystem.Extensions;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Validators;

internal class ValidatorV1 : IValidator
{
    public void Transform(XDocument document)
    {
    }

    public virtual void Validate(XDocument document)
    {
        var ossSoXsdSet = new XmlSchemaSet();
        ossSoXsdSet.Add(XDocumentExtension.LoadXmlSchema("oss-so-1-0.xsd"));
        document.Validate(ossSoXsdSet, null);
    }
}
