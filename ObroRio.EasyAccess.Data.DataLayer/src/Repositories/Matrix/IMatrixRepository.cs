/*
 * Model.Matrix.Matrix is written out in full because inside this namespace the plain name Matrix
 * resolves to the namespace.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Matrix;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Matrix
{
    public interface IMatrixRepository : IRepositoryForLockingplan<Model.Matrix.Matrix, int>
    {
        IQueryable<Model.Matrix.Matrix> All { get; }
    }
}
