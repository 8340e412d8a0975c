/*
 * Tells the shared entity import register to use one fixed string as both entity name and table
 * name, with logger, report and statistics passed straight to the base.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public class BlackListRegister : EntityImportOperationRegister
    {
        public BlackListRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) 
            : base(importLogger, report, statistics)
        {
        }

        protected override string EntityName
        {
            get { return "BlackList"; }
        }

        protected override string TableName
        {
            // Unlike the access profile register, this table name is a literal and is not taken
            // from the localized table names.
            get { return "BlackList"; }
        }
    }
}
