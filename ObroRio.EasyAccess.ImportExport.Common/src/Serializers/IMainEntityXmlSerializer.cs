/*
 * Adds single-entity reading and writing to the base serializer, for entity types that implement
 * IEntity<int>.
 */
using ObroRio.EasyAccess.Data.Model;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers
{
    public interface IMainEntityXmlSerializer<TEntity> : IEntityXmlSerializer where TEntity : IEntity<int>
    {
        TEntity ReadEntity(XElement element);

        XElement WriteEntity(TEntity entity);
    }
}
