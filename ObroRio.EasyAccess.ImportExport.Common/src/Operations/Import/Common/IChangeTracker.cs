/*
 * Hands out modifiers bound to an import unit of work and lists the modified entities of one type.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    public interface IChangeTracker
    {
        IChangeModifier GetModifier(IImportUnitOfWork uow);
        ModifiedEntity[] GetAllModifiedEntities<TEntity>() where TEntity : class;
    }
}
