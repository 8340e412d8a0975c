/*
 * Backs the VNT device detail view: it builds a caption from the device code, offers a fixed
 * id-to-name language map for selection, and sets CanEditDevice from the current user's permission
 * check.
 */
using System.Collections.Generic;
using System.Resources;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization;
using VntLanguage = ObroRio.EasyAccess.Common.Localization.Model.GarbeRia.VntLanguage;
using ObroRio.EasyAccess.Common.Localization.Presentation.GarbeRia;
using ObroRio.EasyAccess.Common.Localization.Presentation.GarbeRia.Vnt;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
    public class VntDetailViewModel : SeaNetDeviceDetailViewModel<VntDeviceViewModel, Data.Model.GarbeRia.VntDevice>
    {
        private readonly Dictionary<int, string> languages;

        public VntDetailViewModel(IVntManager vntManager, ILogger logger, IInfoBarService infobarService,
            IUiServicesFacade uiServices, ICurrentUserManager userManager) : base(vntManager, logger, infobarService, uiServices)
        {
            // Keys are the data model's language ids and values are the localized display names;
            // the map holds exactly these five entries.
            this.languages = new Dictionary<int, string>
            {
                {Data.Model.GarbeRia.VntLanguage.German, VntLanguage.EnumNames.German},
                {Data.Model.GarbeRia.VntLanguage.French, VntLanguage.EnumNames.French},
                {Data.Model.GarbeRia.VntLanguage.English, VntLanguage.EnumNames.English},
                {Data.Model.GarbeRia.VntLanguage.Dutch, VntLanguage.EnumNames.Dutch},
                {Data.Model.GarbeRia.VntLanguage.Italian,VntLanguage.EnumNames.Italian},
            };
            // Evaluated once here, so a later change in the user's permissions is not picked up by
            // this instance.
            this.CanEditDevice = userManager.CanExecute(13004);
        }

        /// <summary>
        /// Dereferences EntityViewModel and its Entity, so both must be set before this property is
        /// read.
        /// </summary>
        public string Caption => string.Format(VntStrings.VntNumberString, this.EntityViewModel.Entity.Code);

        public Dictionary<int, string> Languages => this.languages;
    }
}
