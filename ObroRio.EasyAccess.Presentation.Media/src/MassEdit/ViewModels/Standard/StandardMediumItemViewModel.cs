/*
 * Wraps a standard medium for mass edit and duplication, with business rules and a standard
 * validator supplied by the caller and passed to the shared base. SetEntity forwards the medium
 * and an optional allowed-components array.
 */
using Utility.Logging;
using GalleTec.Utility.Core;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Standard;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Standard
{
  public class StandardMediumItemViewModel
    : StandardAndFocusMediumItemViewModel<StandardMedium>
  {
    public StandardMediumItemViewModel(IStandardFocusMediumBusinessRules businessRules, IStandardMediumValidator validator, ILogger logger)
      : base(businessRules, validator, logger)
    {
    }

    /// <summary>
    /// The standard duplication view model passes null here; other callers may pass an array of
    /// allowed component ids.
    /// </summary>
    public void SetEntity(StandardMedium medium, int[] allowedComponents)
    {
      this.SetMediumWithAllowedComponents(medium, allowedComponents);
    }
  }
}
