/*
 * Writes a GridLayout as five flat child elements in the inherited Namespace and reads them back
 * by name, so child order does not matter when reading.
 */
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    public class GridLayoutXmlSerializer : EntityXmlSerializer, IGridLayoutXmlSerializer
    {
        private readonly XName xElementName = XName.Get("GridLayout", Namespace);
        private readonly XName xId = XName.Get("Id", Namespace);
        private readonly XName xNavigationPath = XName.Get("NavigationPath", Namespace);
        private readonly XName xSerializedLayout = XName.Get("SerializedLayout", Namespace);
        private readonly XName xUserId = XName.Get("UserId", Namespace);
        private readonly XName xPhilosophyId = XName.Get("PhilosophyId", Namespace);

        public override XName ElementName { get { return xElementName; } }

        public GridLayout ReadEntity(XElement element)
        {
            // The int casts throw when Id, UserId or PhilosophyId is missing, while the string
            // casts yield null for a missing NavigationPath or SerializedLayout.
            return new GridLayout
            {
                Id = (int)element.Element(xId),
                NavigationPath = (string)element.Element(xNavigationPath),
                SerializedLayout = (string)element.Element(xSerializedLayout),
                UserId = (int)element.Element(xUserId),
                PhilosophyId = (int)element.Element(xPhilosophyId),
            };
        }

        public XElement WriteEntity(GridLayout entity)
        {
            var element = new XElement(xElementName);
            element.Add(new XElement(xId, entity.Id));
            // A null string is written as an empty element, which reads back as an empty string
            // rather than null: a null NavigationPath round-trips to "".
            element.Add(new XElement(xNavigationPath, entity.NavigationPath));
            element.Add(new XElement(xSerializedLayout, entity.SerializedLayout));
            element.Add(new XElement(xUserId, entity.UserId));
            element.Add(new XElement(xPhilosophyId, entity.PhilosophyId));

            return element;
        }
    }
}
