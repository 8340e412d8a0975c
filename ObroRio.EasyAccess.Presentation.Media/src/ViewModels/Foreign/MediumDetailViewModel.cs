/*
 * Foreign-philosophy version of the medium detail view model. It hands its dependencies to the
 * common base, passing null in the sixth constructor slot, and keeps the foreign media manager for
 * itself. During construction it fills its own status list with one entry per management status
 * that the manager returns. StatusList is declared with `new`, so it hides the base member. Code
 * that reaches this object through the base type sees the base's list, not the one filled here.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Common.Core.Exceptions;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.Components;



using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;

using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
	public class MediumDetailViewModel : Common.MediumDetailViewModel
	{
        private readonly IForeignMediaManager foreignMediaManager;
        
        private ObservableCollection<MediaManagementStatusViewModel> statusViewModelList;

		#region constructor

		public MediumDetailViewModel(
            ILogger logger,
            IForeignMediaManager foreignMediaManager,
            ICurrentUserManager currentUserManager, 
            IInfoBarService infobarService, 
            IMediaBusinessLogic mediaBusinessLogic,
            IUiServicesFacade uiServices)
            : base(logger, foreignMediaManager, currentUserManager, infobarService, mediaBusinessLogic, null, uiServices)
		{
            // The field has to be assigned before InitializeMediumDetailValues runs, because that
            // method reads it on its first line.
            this.foreignMediaManager = foreignMediaManager;

            // The status list is filled only once, here. Later changes to the statuses in the
            // manager are not picked up unless this method runs again.
            InitializeMediumDetailValues();
		}
		#endregion

        #region properties
        new public ObservableCollection<MediaManagementStatusViewModel> StatusList
        {
            get
            {
                // The list is created on first access, so StatusList never returns null, even
                // during the constructor call.
                if (statusViewModelList == null)
                   statusViewModelList = new ObservableCollection<MediaManagementStatusViewModel>();
                return statusViewModelList;
            }
        }

        #endregion
      
        #region private methods
        void InitializeMediumDetailValues()
        {

            // Clearing first means a repeated call replaces the entries instead of adding
            // duplicates.
            StatusList.Clear();
            var statuses = foreignMediaManager.GetAllMediaManagementStatuses (false);
                       
            foreach (var item in statuses)
            {
                // Each status is wrapped with only its Id and LocKeyCode, in the order the manager
                // returns them.
                StatusList.Add(
                    new MediaManagementStatusViewModel(
                        item.Id, 
                        item.LocKeyCode));
            }

        }

        #endregion
    } //end: class      
} //end: namespace
