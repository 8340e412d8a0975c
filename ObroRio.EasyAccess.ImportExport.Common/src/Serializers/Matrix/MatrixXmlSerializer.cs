/*
 * Writes the link between a designation and a position as a Matrix element that holds both SeaIds
 * and two name elements left empty. ReadEntity returns a blank Matrix, and the two ids are read
 * separately through GetDesignationSeaId and GetPositionSeaId.
 */
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Matrix
{
    using ObroRio.EasyAccess.Data.Model.Matrix;

    public class MatrixXmlSerializer : EntityXmlSerializer, IMatrixXmlSerializer
    {
        private readonly XName xElementName = XName.Get("Matrix", Namespace);
        internal readonly XName XDesignationId = XName.Get("ID_Bezeichnung", Namespace);
        internal readonly XName XPositionId = XName.Get("ID_Position", Namespace);
        internal readonly XName XDesignationName = XName.Get("KM_Bezeichnung", Namespace);
        internal readonly XName XPositionName = XName.Get("Position", Namespace);

        public override XName ElementName
        {
            get { return this.xElementName; }
        }

        /// <summary>
        /// Both id getters cast directly, so a missing or non-integer id element throws instead of
        /// returning a default.
        /// </summary>
        public int GetDesignationSeaId(XElement element)
        {
            return (int)element.Element(this.XDesignationId);
        }

        public int GetPositionSeaId(XElement element)
        {
            return (int)element.Element(this.XPositionId);
        }

        public Matrix ReadEntity(XElement element)
        {
            return new Matrix();
        }

        public XElement WriteEntity(Matrix entity)
        {
            XElement element = new XElement(this.ElementName);
            element.Add(new XElement(this.XDesignationId, entity.Designation.SeaId));
            element.Add(new XElement(this.XPositionId, entity.ConceptPosition.SeaId));
            // Both name elements are always written with empty text, and only the two ids carry
            // data.
            element.Add(new XElement(this.XDesignationName, string.Empty));
            element.Add(new XElement(this.XPositionName, string.Empty));
            return element;
        }
    }
}
