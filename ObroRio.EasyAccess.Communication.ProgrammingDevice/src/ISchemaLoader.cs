using System.Xml.Schema;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice
{
    /// <summary>
    /// Interface for providing XmlSchemaSet instance
    /// </summary>
    public interface ISchemaLoader
    {
        /// <summary>
        /// XML Schema Set is used for validating XML against XSD schemas
        /// </summary>
        /// <returns>XmlSchemaSet instance with XSD schemes</returns>
        XmlSchemaSet GetXsdSchemas();
    }
}
