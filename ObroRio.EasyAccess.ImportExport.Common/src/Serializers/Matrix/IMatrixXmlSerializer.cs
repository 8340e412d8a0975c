/*
 * Reads and writes Matrix entities, and reads a designation SeaId and a position SeaId from an
 * element.
 */
using ObroRio.EasyAccess.Data.Model.Matrix;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Matrix
{
    public interface IMatrixXmlSerializer : IMainEntityXmlSerializer<Data.Model.Matrix.Matrix>
    {
        int GetDesignationSeaId(XElement element);
        int GetPositionSeaId(XElement element);
    }
}
