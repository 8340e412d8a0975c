/*
 * Base view model for a standard or focus medium row in mass edit. It keeps pending additions to
 * and removals from the allowed components and turns them, against the medium's current
 * AllowedComponents, into at most one add modification and one remove modification. Callers set
 * the current components through SetMediumWithAllowedComponents or
 * CreateAllowedComponentModifications before changing the pending sets, and each change rebuilds
 * both modifications from scratch.
 */
using System.Linq;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    public abstract class StandardAndFocusMediumItemViewModel<TMedium> : MediumItemViewModel<TMedium>, IAllowedComponentsItemViewModel, IAllowedComponentsItemDuplicationViewModel, ITimeProfileItemViewModel where TMedium : ElectronicMedium, ITimeProfileMedium
    {
        /// <summary>
        /// Pending component ids to add and to remove; never null, since a null input is replaced
        /// by an empty array.
        /// </summary>
        private int[] addToAllowedComponents = new int[0];
        private int[] removeFromAllowedComponents = new int[0];

        protected StandardAndFocusMediumItemViewModel(IStandardFocusMediumBusinessRules businessRules, IMediumValidator<TMedium> validator, ILogger logger) : base(businessRules, validator, logger)
        {
        }

        public void SetComponentsToAllow(int[] componentIds)
        {
            addToAllowedComponents = componentIds ?? new int[0];
            SetAllowedComponentsModifications();
        }

        public void SetComponentsToDisallow(int[] componentIds)
        {
            removeFromAllowedComponents = componentIds ?? new int[0];
            SetAllowedComponentsModifications();
        }

        public void CreateAllowedComponentModifications(int[] componentIds, int[] templateComponentIds)
        {
            AllowedComponents = componentIds;
            // Moves the medium toward the template. Example: current {1,2,3} and template {2,3,4}
            // give add {4} and remove {1}.
            addToAllowedComponents = templateComponentIds.Except(componentIds).ToArray();
            removeFromAllowedComponents = componentIds.Except(templateComponentIds).ToArray();
            SetAllowedComponentsModifications();
        }

        public override void RevertChanges()
        {
            base.RevertChanges();
            addToAllowedComponents = new int[0];
            removeFromAllowedComponents = new int[0];

            // AllowedComponents is kept, so only the pending changes and their modifications are
            // dropped.
            Modifications.RemoveAll(m => m.ModificationType == MediumModificationType.AddAllowedComponents);
            Modifications.RemoveAll(m => m.ModificationType == MediumModificationType.RemoveAllowedComponents);
        }

        public int? TimeProfileId
        {
            get { return ((ITimeProfileMedium)Entity).TimeProfileId; }
            set
            {
                // The modification is recorded before the entity's value changes.
                SetPropertyModification(MediumModificationType.MediumTimeProfile, value);
                ((ITimeProfileMedium)Entity).TimeProfileId = value; 
            }
        }

        public int[] AllowedComponents { get; private set; }

        private void SetAllowedComponentsModifications()
        {
            Modifications.RemoveAll(m => m.ModificationType == MediumModificationType.AddAllowedComponents);
            Modifications.RemoveAll(m => m.ModificationType == MediumModificationType.RemoveAllowedComponents);

            // Removal wins over addition, ids already present are not added again, and only ids
            // that are present can be removed. Example: current {1,2}, add {2,3} and remove {1,3}
            // give nothing to add and {1} to delete.
            int[] allowedComponentsToAdd = addToAllowedComponents.Except(AllowedComponents).Except(removeFromAllowedComponents).ToArray();

            int[] allowedComponentsToDelete = removeFromAllowedComponents.Intersect(AllowedComponents).ToArray();

            // An empty result produces no modification entry.
            if (allowedComponentsToAdd.Length > 0)
            {
                Modifications.Add(new MediumModification(allowedComponentsToAdd, null, MediumModificationType.AddAllowedComponents));
            }

            if (allowedComponentsToDelete.Length > 0)
            {
                Modifications.Add(new MediumModification(allowedComponentsToDelete, null, MediumModificationType.RemoveAllowedComponents));
            }
        }

        protected void SetMediumWithAllowedComponents(TMedium entity, int[] allowedComponents)
        {
            SetMedium(entity);

            AllowedComponents = allowedComponents ?? new int[0];
        }
    }
}
