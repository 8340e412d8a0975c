/*
 * Tracks a mass-edit item's allowed media and records pending changes to it and to several
 * electronic-component flags and counts. SetMechatronic loads the component's current allowed
 * media as the baseline. SetMediaToAllow and SetMediaToDisallow each store one requested list,
 * then recompute both the AddAllowedMedia and the RemoveAllowedMedia many-to-many modifications
 * against that baseline. The flag and count properties read from Entity and pass writes to
 * SetPropertyModification with a matching modification type. ResetModifications clears the two
 * requested lists but keeps the baseline.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    using System.Linq;

    using Data.ReadStore.Components.Models.MassEdit;
    using Data.WriteStore.Modifications.Components;

    using Validators;

    public abstract class StandardAndFocusElectronicComponentItemViewModel<TMechatronic> : ElectronicComponentItemViewModel<TMechatronic>,
        IStandardAndFocusComponentItemViewModel
        where TMechatronic : MechatronicComponent, IAllowMediaMechatronicComponent
    {
        /// <summary>
        /// Pending user requests. Each call replaces a list whole rather than merging into it, and
        /// ResetModifications empties both.
        /// </summary>
        private int[] addToAllowedMedia = new int[0];
        private int[] removeFromAllowedMedia = new int[0];
        /// <summary>
        /// Baseline from the last SetMechatronic call. It stays empty until that call, so requests
        /// made earlier are compared against nothing.
        /// </summary>
        private int[] allowedMedia = new int[0];

        protected StandardAndFocusElectronicComponentItemViewModel(IElectronicComponentsMassEditValidator viewModelValidator, Data.DataLayer.Facades.IEntityValidator<Data.Model.Components.ElectronicComponent, int> validator)
            : base(viewModelValidator, validator)
        {}

        public int[] AllowedMedia
        {
            get { return allowedMedia; }
        }

        public bool OperationModeLed
        {
            get { return Entity.OperationModeLed; }
            set { SetPropertyModification(ElectronicComponentModificationType.OperationModeLed, value); }
        }

        public bool LogBatteryStatus
        {
            get { return Entity.LogBatteryStatus; }
            set { SetPropertyModification(ElectronicComponentModificationType.LogBatteryStatus, value); }
        }

        public int LogBatteryStatusCount
        {
            get { return Entity.LogBatteryStatusCount; }
            set { SetPropertyModification(ElectronicComponentModificationType.LogBatteryStatusCount, value); }
        }

        public bool LogTransactions
        {
            get { return Entity.LogTransactions; }
            set { SetPropertyModification(ElectronicComponentModificationType.LogTransactions, value); }
        }

        public int LogTransactionsCount
        {
            get { return Entity.LogTransactionsCount; }
            set { SetPropertyModification(ElectronicComponentModificationType.LogTransactionsCount, value); }
        }

        public bool AllowAccessOnError
        {
            get { return Entity.AllowAccessOnError; }
            set { SetPropertyModification(ElectronicComponentModificationType.AllowAccessOnError, value); }
        }

        public bool WriteTransactionOnMedium
        {
            get { return Entity.WriteTransactionOnMedium; }
            set { SetPropertyModification(ElectronicComponentModificationType.WriteTransactionOnMedium, value); }
        }

        public int? UiuDeviceId
        {
            get { return Entity.UiuDeviceId; }
        }

        public void SetMediaToAllow(int[] mediaIds)
        {
            addToAllowedMedia = mediaIds ?? new int[0];
            SetAllowedMediaModifications();
        }

        public void SetMediaToDisallow(int[] mediaIds)
        {
            removeFromAllowedMedia = mediaIds ?? new int[0];
            SetAllowedMediaModifications();
        }

        /// <summary>
        /// Only the requested lists are cleared; allowedMedia still holds the loaded baseline.
        /// </summary>
        protected override void ResetModifications()
        {
            base.ResetModifications();

            addToAllowedMedia = new int[0];
            removeFromAllowedMedia = new int[0];
        }

        public override void SetMechatronic(TMechatronic mechatronicComponent)
        {
            base.SetMechatronic(mechatronicComponent);

            // A null list from the component is stored as empty, so the set operations below need
            // no null checks.
            allowedMedia = mechatronicComponent.AllowedMedia ?? new int[0];
        }

        private void SetAllowedMediaModifications()
        {
            // Adds are requested ids that are neither also requested for removal nor already
            // allowed, so removal wins on conflict. Example: with allowed {1,2}, allow {2,3,4} and
            // disallow {1,4,5}, the add set is {3}.
            var oldValue  = addToAllowedMedia
                .Except(removeFromAllowedMedia)
                .Except(AllowedMedia)
                .ToArray();

            SetManyToManyModification(oldValue, ElectronicComponentModificationType.AddAllowedMedia);

            // Removes are limited to ids that are currently allowed. With the example above this
            // gives {1}, and 4 and 5 are dropped.
            var newValue = removeFromAllowedMedia
                .Intersect(AllowedMedia)
                .ToArray();

            SetManyToManyModification(newValue, ElectronicComponentModificationType.RemoveAllowedMedia);
        }
    }
}
