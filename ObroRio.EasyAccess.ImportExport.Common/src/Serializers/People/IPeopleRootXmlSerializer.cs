using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.People
{
    /// <summary>
    /// Names the root element of a people file.
    /// </summary>
    public interface IPeopleRootXmlSerializer : IMainEntityXmlSerializer<Person>
    {
    }
}
