/*
 * Lookup entity for component statuses: each row has its own Id, a required name of at most 64
 * characters, an optional description and an optional import key. The constants below give the
 * import keys of four predefined statuses. Components point back to a status through the
 * ComponentsWithStatus collection.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Localization;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class ComponentStatus : IEntity<int>
    {
        /// <summary>
        /// These constants are ImportKey values and not Id values, so a lookup by one of them must
        /// match on ImportKey.
        /// </summary>
        public const int DeliveredImportKey = 1;
        public const int InstalledImportKey = 2;
        public const int PlannedImportKey = 3;
        public const int DestroyedImportKey = 4;

        public int Id { get; set; }

        /// <summary>
        /// Nullable: a status without an import key matches none of the constants above.
        /// </summary>
        public int? ImportKey { get; set; }

        [LocalizedMaxLength(64,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.ComponentStatus.PropertyNames))]
        [LocalizedRequired(
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.ComponentStatus.PropertyNames))]
        public string Name { get; set; }

        [LocalizedMaxLength(64,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.ComponentStatus.PropertyNames))]
        public string Description { get; set; }

        /// <summary>
        /// Inverse side of Component.Status.
        /// </summary>
        public ICollection<Component> ComponentsWithStatus { get; set; }
    }
}
