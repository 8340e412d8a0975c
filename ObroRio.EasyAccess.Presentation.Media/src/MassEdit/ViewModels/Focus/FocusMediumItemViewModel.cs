/*
 * Wraps a focus medium for the mass-edit list, loading the medium together with its allowed
 * component ids through the shared base.
 */
using Utility.Logging;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Focus
{
  public class FocusMediumItemViewModel
    : BaseFocusMediumItemViewModel
  {
    public FocusMediumItemViewModel(IStandardFocusMediumBusinessRules businessRules, IFocusMediumValidator validator, ILogger logger)
      : base(businessRules, validator, logger)
    {
    }

    /// <summary>
    /// Unlike the duplication item, this one passes an allowed-components array through to the base
    /// together with the medium.
    /// </summary>
    public void SetEntity(FocusMedium entity, int[] allowedComponents)
    {
      this.SetMediumWithAllowedComponents(entity, allowedComponents);
    }
  }
}
