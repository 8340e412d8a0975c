/*
 * Wraps a focus medium that takes part in duplication. It loads its medium with no
 * allowed-components array and exposes the base's denied-component modification step, so the
 * detail view model can compare each medium's denied components with the template's.
 */
using GalleTec.Utility.Core;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Focus
{
  public class FocusMediumItemDuplicationViewModel
    : BaseFocusMediumItemViewModel
  {
    public FocusMediumItemDuplicationViewModel(IStandardFocusMediumBusinessRules businessRules, IFocusMediumValidator validator, ILogger logger)
      : base(businessRules, validator, logger)
    {
    }

    /// <summary>
    /// Takes the medium's own denied component ids and the template's ids; the caller passes empty
    /// arrays rather than null.
    /// </summary>
    public void CreateDeniedComponentModifications(int[] componentIds, int[] templateComponentIds)
    {
      this.DoCreateDeniedComponentModifications(componentIds, templateComponentIds);
    }

    public void SetEntity(FocusMedium medium)
    {
      // Null allowed components: duplication items are loaded without an allowed-components list.
      this.SetMediumWithAllowedComponents(medium, null);
    }
  }
}
