using ObroRio.EasyAccess.Data.Model.Licensing;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Licensing
{
    /// <summary>
    /// Serializer for licences.
    /// </summary>
    public interface ILicensingXmlSerializer : IMainEntityXmlSerializer<License>
    {
    }
}
