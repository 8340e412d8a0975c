/*
 * Maps Matrix entities to the Matrix table in the shared Components schema, using name constants
 * from MatrixMapping and ComponentCommon. Each matrix must have a locking plan, and deleting that
 * plan does not cascade to matrices.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components;
using ObroRio.EasyAccess.Data.Model.Matrix;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations
{
    class MatrixConfiguration : EntityTypeConfiguration<Matrix>
    {
        public MatrixConfiguration()
        {
            ToTable(MatrixMapping.MatrixTable, ComponentCommon.Schema);
            HasRequired(ec => ec.Lockingplan).WithMany().WillCascadeOnDelete(false);
        }
    }
}
