/*
 * Tells the shared entity import register to name the entity with a fixed string and take its
 * table name from the localization model, passing logger, report and statistics straight to the
 * base.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public class AccessProfileRegister : EntityImportOperationRegister
    {
        public AccessProfileRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) 
            : base(importLogger, report, statistics)
        {
        }

        protected override string EntityName
        {
            // The entity name is a fixed literal, while the table name below comes from the
            // localized table names.
            get { return "AccessProfile"; }
        }

        protected override string TableName
        {
            get { return ObroRio.EasyAccess.Common.Localization.Model.TableNames.AccessProfile; }
        }
    }
}
