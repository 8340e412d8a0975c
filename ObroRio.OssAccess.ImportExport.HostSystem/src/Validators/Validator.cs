/*
 * Schema validator built from an embedded XSD name, an optional error handler and an optional
 * transformation, which Transform applies when present.
 */
using System.Xml.Schema;
using System.Xml.Linq;
using ObroRio.OssAccess.ImportExport.HostSystem.Extensions;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Validators;

internal class Validator(string xsd, IValidatorHandler? handler = null, ITransformation? transformation = null) : IValidator
{
    public virtual void Transform(XDocument document)
    {
        transformation?.Transform(document);
    }

    public virtual void Validate(XDocument document)
    {
        var ossSoXsdSet = new XmlSchemaSet();
        ossSoXsdSet.Add(XDocumentExtension.LoadXmlSchema(xsd));
        // Without a handler, the first validation error throws an XmlSchemaValidationException.
        // The schema set is rebuilt on every call.
        document.Validate(ossSoXsdSet, handler?.Handler);
    }
}
