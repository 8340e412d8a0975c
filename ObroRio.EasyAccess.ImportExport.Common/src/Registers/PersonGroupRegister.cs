using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    /// <summary>
    ///     Represents a class to define a register related to the "PersonGroup" entity.
    /// </summary>
    public class PersonGroupRegister : EntityImportOperationRegister
    {
        /// <summary>
        /// Begin, failure and end handling come from EntityImportOperationRegister. This class only
        /// supplies the two names below.
        /// </summary>
        public PersonGroupRegister(IImportLogger importLogger, IMessageBuilder report,
            ILockingPlanImportStatistic statistics)
            : base(importLogger, report, statistics)
        {
        }

        /// <summary>
        /// Gets the name of the entity for this register.
        /// </summary>
        protected override string EntityName
        {
            get { return "PersonGroup"; }
        }

        /// <summary>
        /// Gets the table name for this entity.
        /// </summary>
        protected override string TableName
        {
            // The table is TableNames.PeopleGroup, while the entity name is "PersonGroup". Neither
            // name is derived from the other.
            get { return TableNames.PeopleGroup; }
        }
    }
}
