namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles
{
    /// <summary>
    /// Base of the time profile serializers.
    /// </summary>
    public interface ITimeProfileXmlSerializer : IEntityXmlSerializer
    {
    }
}
