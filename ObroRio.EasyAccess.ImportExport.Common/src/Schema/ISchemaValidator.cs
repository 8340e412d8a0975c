/*
 * Checks either a stream or an XDocument against a chosen schema and exposes the collected errors
 * and warnings.
 */
using System.IO;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Schema
{
    public interface ISchemaValidator
    {
        string[] ValidationErrorsAndWarnings { get; }
        bool IsValidFile(Stream xmlFileStream, SchemaType type);
        bool IsValidDocument(XDocument document, SchemaType type);
    }
}
