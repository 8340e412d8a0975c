using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    /// <summary>
    /// Serializer for concept positions.
    /// </summary>
    public interface IPositionXmlSerializer : IMainEntityXmlSerializer<ConceptPosition>
    {
    }
}
