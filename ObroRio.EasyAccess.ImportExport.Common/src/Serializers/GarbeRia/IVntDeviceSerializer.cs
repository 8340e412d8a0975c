using ObroRio.EasyAccess.Data.Model.GarbeRia;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.GarbeRia
{
    /// <summary>
    /// Serializer for VNT devices.
    /// </summary>
    public interface IVntDeviceSerializer : IMainEntityXmlSerializer<VntDevice>
    {
    }
}
