/*
 * Backs a view model for one focus-philosophy medium in mass edit, adding two boolean flags to the
 * shared standard/focus item behaviour. Each getter reads the wrapped Entity. Each setter first
 * records a typed property modification and then writes the same value to the entity, so the
 * modification list and the entity stay in step.
 */
using Utility.Logging;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Focus
{
  public abstract class BaseFocusMediumItemViewModel
    : StandardAndFocusMediumItemViewModel<FocusMedium>, ICollectBatteryStatusItemViewModel
  {
    public bool DoesCollectBatteryStatus
    {
      get
      {
        return Entity.DoesCollectBatteryStatus;
      }
      set
      {
        // The modification is recorded under its own modification type before the entity changes;
        // dropping this call would change the entity without recording any modification for it.
        this.SetPropertyModification(MediumModificationType.CollectBatteryStatus, value);
        Entity.DoesCollectBatteryStatus = value;
      }
    }

    public bool AutoUpdateEndDateActive
    {
      get
      {
        return Entity.AutoUpdateEndDateActive;
      }
      set
      {
        // Setting AutoUpdateEndDateActive is recorded as an AutoUpdateDateActive modification.
        this.SetPropertyModification(MediumModificationType.AutoUpdateDateActive, value);
        Entity.AutoUpdateEndDateActive = value;
      }
    }

    protected BaseFocusMediumItemViewModel(IStandardFocusMediumBusinessRules businessRules, IFocusMediumValidator validator, ILogger logger)
      : base(businessRules, validator, logger)
    {
    }
  }
}
