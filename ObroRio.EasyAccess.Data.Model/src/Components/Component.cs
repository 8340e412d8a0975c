/*
 * Abstract base entity for lock components that belong to one locking plan, holding an article
 * number, an optional status, two descriptions, a count, a note and an order number. String
 * lengths and the order-number range are declared with localized validation attributes that take
 * their property names from the component resource type. Status is bound to the nullable StatusId
 * foreign key.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Localization;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    public abstract class Component : EntityBase, IComponent
    {
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }

        [LocalizedMaxLength(30,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.Component.PropertyNames))]
        public string ArticleNumber { get; set; }

        [ForeignKey(nameof(StatusId))]
        public ComponentStatus Status { get; set; }

        /// <summary>
        /// Nullable, so a component can be stored without any ComponentStatus.
        /// </summary>
        public int? StatusId { get; set; }

        [LocalizedMaxLength(50,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.Component.PropertyNames))]
        public string Description1 { get; set; }

        [LocalizedMaxLength(50,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.Component.PropertyNames))]
        public string Description2 { get; set; }

        public int Count { get; set; }

        [LocalizedMaxLength(512,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.Component.PropertyNames))]
        public string Note { get; set; }

        /// <summary>
        /// Declares the allowed range as 0 to int.MaxValue, so any negative order number falls
        /// outside it.
        /// </summary>
        [LocalizedRange(0, int.MaxValue,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.Component.PropertyNames))]
        public int OrderNumber { get; set; }
    }
}
