/*
 * Updates job transfer rows and a medium's IgnoreMutationNumber column by building SQL UPDATE
 * commands and passing each to the base class's AddSqlCommand. Schema, table and column names are
 * formatted into the text, while every value is sent as a parameter.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Jobs
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    using Contexts.Mappings.Jobs;

    using EasyAccess.Data.Model.Jobs;

    public class JobsUnitOfWork : UnitOfWork, IJobsUnitOfWork
    {
        public JobsUnitOfWork(string connectionStringName)
            : base(connectionStringName)
        {                        
        }

        /// <summary>
        /// The command text is built once and reused. One command per transfer follows, so three
        /// transfers give three commands and an empty sequence adds none.
        /// </summary>
        public void UpdateJobTransferStatus(IEnumerable<JobTransfer> jobTransfers)
        {
            var commandText = string.Format(
                @"UPDATE [{0}].[{1}] SET [{2}] = @NewStatus, [{3}] = @FinishedTime WHERE [{4}] = @Id", 
                JobsCommon.Schema, 
                JobTransferDbMapping.JobTransferTable,
                JobTransferDbMapping.TransferStatusId,
                JobTransferDbMapping.FinishedTime,
                JobTransferDbMapping.Id);

            foreach (var jobTransfer in jobTransfers)
            {
                var sqlCommand = new SqlCommand(commandText);

                // AddWithValue infers each parameter's type from the property value.
                sqlCommand.Parameters.AddWithValue("@NewStatus", jobTransfer.JobTransferStatusId);
                sqlCommand.Parameters.AddWithValue("@FinishedTime", jobTransfer.FinishedTime);
                sqlCommand.Parameters.AddWithValue("@Id", jobTransfer.Id);

                AddSqlCommand(sqlCommand);                
            }            
        }

        public void UpdateIgnoreMutationNumber(int mediumId, bool newValue)
        {
            // After formatting, the text reads UPDATE [Media].[Medium] SET [IgnoreMutationNumber]
            // = @NewState WHERE[Id] = @Id, which changes only the medium with the given id.
            var sqlCommand = new SqlCommand(string.Format("UPDATE [{0}].[{1}] SET [{2}] = @NewState WHERE[{3}] = @Id",
                "Media",
                "Medium",
                "IgnoreMutationNumber",
                "Id"));

            sqlCommand.Parameters.Add(ParameterHelper.CreateSqlParameter("@NewState", newValue, DbType.Int32));
            sqlCommand.Parameters.Add(ParameterHelper.CreateSqlParameter("@Id", mediumId, DbType.Int32));

            AddSqlCommand(sqlCommand);
        }

    }
}
