namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
   using ObroRio.EasyAccess.Common.Core.Services;
   using ObroRio.EasyAccess.Common.Localization.Presentation.SeaNet.Uiu;
   using ObroRio.EasyAccess.Common.Services;
   using ObroRio.EasyAccess.Common.Services.Security;
   using ObroRio.EasyAccess.Common.Services.SeaNet;
   using ObroRio.EasyAccess.Data.Model.GarbeRia;
   using ObroRio.EasyAccess.Presentation.Common.ViewModels;

   using Utility.Logging;

   /// <summary>
   /// The UIU detail view model.
   /// </summary>
   public class UiuDetailViewModel : SeaNetDeviceDetailViewModel<UiuDeviceViewModel, UiuDevice>
   {
      /// <summary>
      /// Gets the caption of the device detail view.
      /// </summary>
      public string Caption => string.Format(UiuStrings.UiuNumberString, this.EntityViewModel.Entity.Code);

      /// <summary>
      /// Initializes a new instance of the <see cref="UiuDetailViewModel"/> class.
      /// </summary>
      /// <param name="uiuManager">The UIU manager.</param>
      /// <param name="logger">The logger.</param>
      /// <param name="infobarService">The info bar service.</param>
      /// <param name="uiServices">The UI services.</param>
      /// <param name="userManager">The user manager.</param>
      public UiuDetailViewModel(
         IUiuManager uiuManager,
         ILogger logger,
         IInfoBarService infobarService,
         IUiServicesFacade uiServices,
         ICurrentUserManager userManager)
         : base(uiuManager, logger, infobarService, uiServices)
      {
         // Edit permission is checked once when the view model is built; a later change to the
         // user's rights does not update CanEditDevice.
         this.CanEditDevice = userManager.CanExecute(13005);
      }

      /// <summary>
      /// Initializes the data of the EntityViewModel for editing.
      /// </summary>
      public void InitializeDataForEdit()
      {
         // Call this before editing starts so the entity view model has its data loaded for the
         // edit session.
         this.EntityViewModel.InitializeData();
      }
   }
}
