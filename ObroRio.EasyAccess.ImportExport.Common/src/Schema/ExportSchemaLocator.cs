using System.Reflection;
using System.Xml.Schema;

namespace ObroRio.EasyAccess.ImportExport.Common.Schema
{
    /// <summary>
    /// Represents an xml schema locator that is backed by an embedded schema resource
    /// </summary>
    public class ExportSchemaLocator : IExportSchemaLocator
    {
        /// <summary>
        /// Gets the xml schema for the Export.
        /// </summary>
        /// <param name="type">The schema type for the document.</param>
        /// <returns>
        /// The xml schema for the Export.
        /// </returns>
        public XmlSchema GetSchema(SchemaType type)
        {
            // Reads the embedded schema resource that matches the schema type
            var resource = type == SchemaType.People
                               ? "ObroRio.EasyAccess.ImportExport.Common.Schema.EasyAccessPeople.xsd"
                               : type == SchemaType.SystemData
                                     ? "ObroRio.EasyAccess.ImportExport.Common.Schema.EasyAccessSystemData.xsd"
                                     : "ObroRio.EasyAccess.ImportExport.Common.Schema.EasyAccessExport.xsd";

            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
            {
                // Errors while reading the schema itself are ignored by the empty handler.
                return XmlSchema.Read(stream, (o, e) => { });
            }
        }
    }
}
