/*
 * Concrete FocusPro item view model for ordinary mass editing; it only adds a public SetEntity
 * that passes the medium to SetMedium and inherits battery, end-date and distance editing from its
 * base.
 */
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.FocusPro
{
    public class FocusProMediumItemViewModel : BaseFocusProMediumItemViewModel
    {
        public FocusProMediumItemViewModel(IFocusProMediumBusinessRules businessRules, IFocusProMediumValidator validator, ILogger logger)
            : base(businessRules, validator, logger)
        {
        }

        public void SetEntity(FocusProMedium medium)
        {
            SetMedium(medium);
        }
    }
}
