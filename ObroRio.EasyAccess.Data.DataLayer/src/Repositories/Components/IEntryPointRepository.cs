/*
 * Handles entry points of a locking plan: queries, a new-state check, denied media, photo lookup
 * and relation commands. Each Create...SqlCommand method builds an ADO.NET SqlCommand from an
 * entry point, a nullable assigned entry point id and one component. SqlCommand is a DbCommand, so
 * it can be passed to IUnitOfWork.AddSqlCommand.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using System.Linq;
using System.Linq.Expressions;
using System.Data.SqlClient;
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public interface IEntryPointRepository : IRepositoryForLockingplan<EntryPoint, int>
    {
        IQueryable<EntryPoint> All { get; }
        bool IsEntityNew(EntryPoint entity);
        IQueryable<StandardUseElectronicMedium> GetDeniedMedia(int entryPointId);
        EntryPointPhoto GetPhoto(int entryPointId);
        SqlCommand CreateEntryPointMechanicalComponentsRelationSqlCommand(EntryPoint entryPoint, int? assignedEntryPointId, MechanicalComponent mechanicalComponent);

        SqlCommand CreateEntryPointElectronicComponentsRelationSqlCommand(EntryPoint entryPoint, int? assignedEntryPointId,
                                                                          ElectronicComponent electronicComponent);

        IEnumerable<EntryPoint> GetEntryPointForElectonicComponents(IEnumerable<int?> electonicComponents);
    }
}
