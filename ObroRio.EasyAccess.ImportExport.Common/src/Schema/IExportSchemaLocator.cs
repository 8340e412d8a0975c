/*
 * Returns the XML schema registered for a given SchemaType.
 */
using System.Xml.Schema;

namespace ObroRio.EasyAccess.ImportExport.Common.Schema
{
    public interface IExportSchemaLocator
    {
        XmlSchema GetSchema(SchemaType type);
    }
}
