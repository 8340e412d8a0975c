using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles.StandardFocus
{
    /// <summary>
    /// Serializer for Standard and Focus component time profiles.
    /// </summary>
    public interface IComponentTimeProfileXmlSerializer : IMainEntityXmlSerializer<ComponentTimeProfile>
    {
    }
}
