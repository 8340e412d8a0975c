/*
 * Reports hierarchy import progress through EntityImportOperationRegister, supplying only the
 * entity and table names it uses.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using static ObroRio.EasyAccess.Common.Localization.Model.TableNames;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public class HierarchyRegister : EntityImportOperationRegister
    {
        public HierarchyRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) : base(importLogger, report, statistics)
        {
        }

        /// <summary>
        /// "HierarchyTree", not the class name, is what appears in logs and serves as the
        /// statistics key.
        /// </summary>
        protected override string EntityName => "HierarchyTree";

        protected override string TableName => TableNames.HierarchyTree;
    }
}
