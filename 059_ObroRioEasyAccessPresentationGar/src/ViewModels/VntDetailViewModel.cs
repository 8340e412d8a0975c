using System.Collections.Generic;
using System.Resources;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Common.Localization.Model.GarbeRia;
using ObroRio.EasyAccess.Common.Localization.Model.VntFsEvents;
using ObroRio.EasyAccess.Common.Localization.Presentation.GarbeRia;
using ObroRio.EasyAccess.Common.Localization.Presentation.GarbeRia.Vnt;
using ObroRio.EasyAccess.Common.Services.GarbeRia;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
    /// <summary>
    /// Detail dialog view model for a validation terminal; supplies the language choices and
    /// whether the user may edit.
    /// </summary>
    public class VntDetailViewModel : GarbeRiaDeviceDetailViewModel<VntDeviceViewModel, Data.Model.GarbeRia.VntDevice>
    {
        private readonly Dictionary<int, string> languages;

        public VntDetailViewModel(IVntManager vntManager, ILogger logger, IInfoBarService infobarService,
            IUiServicesFacade uiServices, ICurrentUserManager userManager) : base(vntManager, logger, infobarService, uiServices)
        {
            // Fixed map from language id to its resource name, used as the choice list; a terminal
            // id outside these five keys has no entry here.
            this.languages = new Dictionary<int, string>
            {
                {(int)VntLanguage.Language.German, VntLanguage.EnumNames.German},
                {(int)VntLanguage.Language.French, VntLanguage.EnumNames.French},
                {(int)VntLanguage.Language.English, VntLanguage.EnumNames.English},
                {(int)VntLanguage.Language.Dutch, VntLanguage.EnumNames.Dutch},
                {(int)VntLanguage.Language.Italian,VntLanguage.EnumNames.Italian},
            };
            // Editing is decided once at construction from right 13004; a change of rights while
            // the dialog is open is not picked up.
            this.CanEditDevice = userManager.CanExecute(13004);
        }

        public string Caption => string.Format(VntStrings.VntNumberString, this.EntityViewModel.Entity.Code);

        public Dictionary<int, string> Languages => this.languages;
    }
}
