/*
 * Tells the shared entity import register to use a fixed entity name and a table name from the
 * localization model, while logger, report and statistics go straight to the base constructor.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public class ComponentStatusRegister : EntityImportOperationRegister
    {
        public ComponentStatusRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) 
            : base(importLogger, report, statistics)
        {
        }

        protected override string EntityName
        {
            get { return "ComponentStatus"; }
        }

        protected override string TableName
        {
            // The table name comes from the localization model's TableNames, so it follows those
            // resources and not the literal entity name.
            get { return TableNames.ComponentFuntionalStatus; }
        }
    }
}
