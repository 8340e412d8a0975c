/*
 * Base for FocusPro item view models, exposing battery-status collection, automatic end-date
 * extension and its distance over the wrapped FocusProMedium. Each setter first records a typed
 * property modification and then writes the same value to the entity, so the pending change and
 * the shown value match.
 */
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.FocusPro
{
    public abstract class BaseFocusProMediumItemViewModel : MediumItemViewModel<FocusProMedium>, ICollectBatteryStatusItemViewModel, IAutoUpdateEndDateActiveItemViewModel
    {
        protected BaseFocusProMediumItemViewModel(IFocusProMediumBusinessRules businessRules, IFocusProMediumValidator validator, ILogger logger)
            : base(businessRules, validator, logger)
        {
        }

        /// <summary>
        /// Gibt an ob der Batteriezustand gesammelt wird.
        /// </summary>
        public bool DoesCollectBatteryStatus
        {
            get { return Entity.DoesCollectBatteryStatus; }
            set
            {
                // When the medium does not support battery-warning events, the assignment is
                // dropped: no modification is recorded and the entity keeps its value.
                if (!SupportsEvent(EventsSupport.BatteryWarning))
                    return;

                SetPropertyModification(MediumModificationType.CollectBatteryStatus, value);
                Entity.DoesCollectBatteryStatus = value;            }
        }

        /// <summary>
        /// Gibt an, ob das Steuergerät mittels Enddatumsverlängerung aktiviert ist.
        /// </summary>
        public bool AutoUpdateEndDateActive
        {
            get { return Entity.AutoUpdateEndDateActive; }
            set
            {
                // Unlike the battery setter, no event-support check is made here, so the
                // modification is recorded for every medium.
                SetPropertyModification(MediumModificationType.AutoUpdateDateActive, value);
                Entity.AutoUpdateEndDateActive = value;
            }
        }

        /// <summary>
        /// Gibt die Distanz an, die die Aktivierung verlängert.
        /// </summary>
        public int? AutoUpdateDistance
        {
            get { return Entity.AutoUpdateDistance; }
            set
            {
                SetPropertyModification(MediumModificationType.AutoUpdateDistance, value);
                Entity.AutoUpdateDistance = value;
            }
        }
    }
}
