/*
 * Checks a document against the version 2.0 schema together with the XML signature core schema.
 * With no handler the first error throws, and Transform does nothing.
 */
using System.Xml.Linq;
using System.Xml.Schema;
using ObroRio.OssAccess.ImportExport.HostSystem.Extensions;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Validators;

internal class ValidatorV2 : IValidator
{
    public void Transform(XDocument document)
    {
    }

    public virtual void Validate(XDocument document)
    {
        var ossSoXsdSet = new XmlSchemaSet();
        ossSoXsdSet.Add(XDocumentExtension.LoadXmlSchema("oss-so-2-0.xsd"));
        ossSoXsdSet.Add(XDocumentExtension.LoadXmlSchema("xmldsig-core-schema.xsd"));

        // Compile resolves the references between the two schemas before validation starts.
        ossSoXsdSet.Compile();

        document.Validate(ossSoXsdSet, null);
    }
}
