using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    /// <summary>
    ///     Represents a class to define a register related to the "PersonStatus" entity.
    /// </summary>
    public class PersonStatusRegister : EntityImportOperationRegister
    {
        /// <summary>
        /// Begin, failure and end handling come from EntityImportOperationRegister. This class only
        /// supplies the two names below.
        /// </summary>
        public PersonStatusRegister(IImportLogger importLogger, IMessageBuilder report,
            ILockingPlanImportStatistic statistics)
            : base(importLogger, report, statistics)
        {
        }

        /// <summary>
        /// Gets the name of the entity for this register.
        /// </summary>
        protected override string EntityName
        {
            // This exact string is passed to the base register. It is independent of TableName.
            get { return "PersonStatus"; }
        }

        /// <summary>
        /// Gets the table name for this entity.
        /// </summary>
        protected override string TableName
        {
            get { return TableNames.PersonStatus; }
        }
    }
}
