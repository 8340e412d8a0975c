/*
 * Pairs an entity with the integer id it carried in the import source.
 */
using ObroRio.EasyAccess.Data.Model; 

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class ImportEntity<TEntity> where TEntity : IEntity<int>
    {
        public int ImportId
        {
            get; set;
        }

        public TEntity Entity
        {
            get; set;
        }
    }
}
