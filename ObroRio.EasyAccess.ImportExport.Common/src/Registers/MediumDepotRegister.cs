using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    /// <summary>
    ///     Represents a class to define a register related to the "MediaDepot" entity.
    /// </summary>
    public class MediumDepotRegister : EntityImportOperationRegister
    {
        /// <summary>
        /// Gets the name of the entity for this register.
        /// </summary>
        protected override string EntityName
        {
            // The plural "MediaDepots" differs from the class name and is handed to the base
            // register exactly as written.
            get { return "MediaDepots"; }
        }

        /// <summary>
        /// Gets the table name for this entity.
        /// </summary>
        protected override string TableName
        {
            get { return TableNames.MediaDepots; }
        }

        /// <summary>
        /// Begin, failure and end handling all come from EntityImportOperationRegister. This class
        /// only supplies the two names.
        /// </summary>
        public MediumDepotRegister(IImportLogger importLogger, IMessageBuilder report,
            ILockingPlanImportStatistic statistics)
            : base(importLogger, report, statistics)
        {
        }
    }
}
