/*
 * Extends the FocusPro item with methods that turn the difference between a medium and a
 * duplication template into modifications. Access profiles are handled here directly, denied
 * components through the base class, and SetEntity hands the medium to SetMedium.
 */
using System.Linq;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.FocusPro
{
    public class FocusProMediumItemDuplicationViewModel : BaseFocusProMediumItemViewModel
    {
        public FocusProMediumItemDuplicationViewModel(IFocusProMediumBusinessRules businessRules, IFocusProMediumValidator validator, ILogger logger)
            : base(businessRules, validator, logger)
        {
        }

        public void CreateAccessProfileModifications(int[] accessProfileIds, int[] templateAccessProfileIds)
        {
            // Earlier add and remove entries are dropped first, so a repeated call replaces the
            // previous result instead of adding to it.
            Modifications.RemoveAll(m => m.ModificationType == MediumModificationType.RemoveAccessProfiles);
            Modifications.RemoveAll(m => m.ModificationType == MediumModificationType.AddAccessProfiles);

            // Except yields distinct ids that are in the first array but not in the second, so an
            // id repeated in the input appears at most once.
            int[] addedIds = templateAccessProfileIds.Except(accessProfileIds).ToArray();
            int[] removedIds = accessProfileIds.Except(templateAccessProfileIds).ToArray();

            // An empty difference adds no modification, so identical profile sets leave the item
            // without any access profile entries.
            if (addedIds.Length > 0)
                Modifications.Add(new MediumModification(addedIds, null, MediumModificationType.AddAccessProfiles));
            if (removedIds.Length > 0)
                Modifications.Add(new MediumModification(removedIds, null, MediumModificationType.RemoveAccessProfiles));
        }

        public void CreateDeniedComponentModifications(int[] componentIds, int[] templateComponentIds)
        {
            DoCreateDeniedComponentModifications(componentIds, templateComponentIds);
        }

        public void SetEntity(FocusProMedium medium)
        {
            SetMedium(medium);
        }
    }
}
