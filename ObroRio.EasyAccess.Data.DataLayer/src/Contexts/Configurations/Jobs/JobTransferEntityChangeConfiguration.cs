/*
 * Maps the link between a job transfer and an entity change to its table in the jobs schema, keyed
 * by the pair of ids with column names from JobTransferDbMapping.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Jobs;
using ObroRio.EasyAccess.Data.Model.Import;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Jobs
{
    internal class JobTransferEntityChangeConfiguration : EntityTypeConfiguration<JobTransferEntityChange>
    {
        public JobTransferEntityChangeConfiguration()
        {
            ToTable(JobTransferDbMapping.EntityChangesTable, JobsCommon.Schema);
            // Composite key: one change can belong to several transfers, but each change and
            // transfer pair can be stored only once.
            HasKey(a => new { a.EntityChangeId, a.JobTransferId });
            Property(a => a.EntityChangeId).HasColumnName(JobTransferDbMapping.EntityChangesChangeId);
            Property(a => a.JobTransferId).HasColumnName(JobTransferDbMapping.EntityChangesJobTransferId);
        }
    }
}
