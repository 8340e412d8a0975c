/*
 * Reports job import progress through EntityImportOperationRegister, supplying only the entity and
 * table names it uses.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using static ObroRio.EasyAccess.Common.Localization.Model.TableNames;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public class JobRegister : EntityImportOperationRegister
    {
        public JobRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) : base(importLogger, report, statistics)
        {
        }

        /// <summary>
        /// Used in the log text and as the statistics key, while TableName feeds the report lines.
        /// </summary>
        protected override string EntityName => "Job";

        protected override string TableName => TableNames.Job;


    }
}
