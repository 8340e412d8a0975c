/*
 * Validation callback that ignores warnings and lets schema errors raised on a Signature element
 * pass. Every other error is thrown, which stops validation at the first one.
 */
using System.Xml.Linq;
using System.Xml.Schema;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Validators;

internal class SecurigateValidatorHandler : IValidatorHandler
{
    public ValidationEventHandler Handler => (sender, e) =>
        {
            if (e.Severity != XmlSeverityType.Error)
            {
                return;
            }

            if (e.Exception is XmlSchemaValidationException && sender is XElement {Name.LocalName: "Signature"})
            {
                return;
            }

            throw e.Exception;
        };

    public static SecurigateValidatorHandler Create()
    {
        return new SecurigateValidatorHandler();
    }
}
