namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles
{
    /// <summary>
    /// Focus Pro time profile serializer for profiles that belong to components.
    /// </summary>
    public interface IComponentFocusProTimeProfileXmlSerializer : IFocusProTimeProfileXmlSerializer
    {
    }
}
