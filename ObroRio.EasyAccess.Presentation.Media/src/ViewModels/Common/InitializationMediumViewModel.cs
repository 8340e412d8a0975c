/*
 * Wraps one initialization medium as a grid row and loads its per-cylinder details on demand. Most
 * display properties are computed on every read from the entity and the media manager, and key
 * codes are localized through resource managers; ManagementStatus and PerformanceProfile are
 * instead set by the grid after SetEntity. Expanding a row sets IsBusy and passes LoadData to the
 * dispatcher service, whose success or failure callback clears IsBusy again; while the row is
 * busy, expand and collapse requests are refused. Each resulting detail pairs an electronic
 * component item with the newest initialization result for its cylinder code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Presentation.Common.Messages;

using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model;
using Tuple = System.Tuple;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using GalleTec.Utility.Core.Linq;
using ObroRio.EasyAccess.Common.Services.Utils;
using Localization = ObroRio.EasyAccess.Common.Localization.Model;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    public class InitializationMediumViewModel : EditableEntityViewModel<InitializationMedium>, IEntityViewModelWithDetails<InitializationMedium>
    {
        private readonly IMediaManager mediaManager;
        private readonly IComponentsManager componentsManager;

        /// <summary>
        /// Set to true after a detail load whether it succeeded or failed, and back to false on
        /// collapse.
        /// </summary>
        public bool IsExpanded { get; private set; }

        public string MediumType { get { return LocalizeKeyCode(Entity.MediumType.LocKeyCode, Localization.Medium.MediumType.EnumNames.ResourceManager); } }
        public string FunctionalStatus { get { return mediaManager.GetMediaFunctionalStatusLocalization(Entity.FunctionalStatusId,Localization.Medium.FunctionalStatus.EnumNames.ResourceManager); } }
        public string ManagementStatus { get; private set; }

        /// <summary>
        /// Leaves ManagementStatus unchanged (null if never set) when the list is empty or holds no
        /// status whose Id equals the entity's status id; on a match, the entity's own status
        /// object supplies the key code and the matched entry is only the fallback.
        /// </summary>
        public void SetManagementStatus(IList<MediaManagementStatus> statuses)
        {
            if (!statuses.Any()) { return; }
            var status = statuses.FirstOrDefault(s => s.Id == Entity.MediumManagementStatusId);
            if (status == null) { return; }
            ManagementStatus = LocalizeKeyCode((Entity.MediumManagementStatus ?? status).LocKeyCode
                                             ,Localization.Medium.MediaManagementStatus.EnumNames.ResourceManager);
        }
            

        public string Description { get { return Entity.Description; } }
        public string ServiceFunction
        {
            get
            {
                // The entity is read through IElectronicMediumBase to reach Article; the key
                // lookup below runs again on every read.
                IElectronicMediumBase medium = Entity;
                var key = mediaManager.GetServiceFunctionIdsAndNames()[medium.Article.ServiceFunctionId];
                return LocalizeKeyCode(key, Localization.Medium.ServiceFunction.EnumNames.ResourceManager);
            }
        }
        public string PerformanceProfile { get; set; }

        public int NumberOfInitialized
        {
            get
            {

                var initializationResults = Entity.InitializationResults;
                // Counts distinct cylinder codes, not results: results for cylinders A, A and B
                // give 2, and a null collection gives 0.
                return initializationResults != null ? initializationResults.GroupBy(i => i.CylinderCode).Count() : 0;
            }
        }

        public string Person
        {
            // Joins first and last name with one space; a medium without a person shows an empty
            // string.
            get { return Entity.Person != null ? string.Format("{0} {1}", Entity.Person.FirstName, Entity.Person.LastName) : string.Empty; }
        }

        private ObservableCollection<InitializationMediumDetail> initializationMediumDetails;

        public ObservableCollection<InitializationMediumDetail> Details
        {
            get { return initializationMediumDetails; }
            set
            {
                initializationMediumDetails = value;
                RaisePropertyChanged(() => Details);
            }
        }

        /// <summary>
        /// A new pair of article number and medium type id is created on each read.
        /// </summary>
        public Tuple<string, int> ArticleDetail { get { return new Tuple<string, int>(Entity.ArticleNumber, Entity.MediumTypeId); } } 

        public InitializationMediumViewModel(IMediaManager mediaManager, IComponentsManager componentsManager, IEntityManipulator<InitializationMedium, int> manipulator,
                                            IUnitOfWorkService unitOfWork, IUiServicesFacade uiServicesFacade, ViewModelParameters viewModelParameters = null)
            :base(manipulator, unitOfWork, uiServicesFacade, viewModelParameters)
        {
            if (mediaManager==null) throw new ArgumentNullException("mediaManager");
            if (componentsManager==null) throw new ArgumentNullException("componentsManager");
            this.mediaManager = mediaManager;
            this.componentsManager = componentsManager;
        }
        public void RefreshExpandedDetails(Action doneCallback)
        {
        }

        /// <summary>
        /// args may be null when this is called outside a grid event; when it is given, the event
        /// is allowed and marked handled at once, before the details arrive.
        /// </summary>
        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }
            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }
            LoadDetailsAsync(doneCallback);
        }

        private void LoadDetailsAsync(Action doneCallback = null)
        {
            // IsBusy is set before the asynchronous call, so a second expand or collapse during
            // the load is refused.
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(LoadData, OnLoadDetailSuccess, OnLoadDetailFailed, doneCallback);
        }

        /// <summary>
        /// Only tuples whose fourth item is true become details, even though the list capacity is
        /// sized for the full count.
        /// </summary>
        private void OnLoadDetailSuccess(List<Tuple<ElectronicComponent, EntryPoint, MechanicalComponent, Boolean>> data)
        {
            var details = new List<InitializationMediumDetail>(data.Count);
            foreach (var tuple in data.Where(t => t.Item4))
            {
                // When an entry point is present, it gets the mechanical component from the third
                // item before being wrapped in the row item.
                if (tuple.Item2 != null)
                {
                    tuple.Item2.MechanicalComponent = tuple.Item3;
                }
                // Takes the result with the latest DateTime for this cylinder code, or null when
                // none matches; e.g. results for this code dated on two days yield the later one.
                var result = Entity.InitializationResults.NullToEmpty()
                                                         .Where(r => r.CylinderCode == tuple.Item1.CylinderCode)
                                                         .OrderByDescending(r => r.DateTime)
                                                         .FirstOrDefault();

                details.Add(new InitializationMediumDetail(new ElectronicComponentItem(tuple.Item1, componentsManager, tuple.Item2, isFromComponent: false,isFromMedium: false), result));
            }
            
            // Details is replaced as a whole collection, which raises one property change, and
            // this happens before IsExpanded and IsBusy are updated.
            Details = new ObservableCollection<InitializationMediumDetail>(details);
            IsExpanded = true;
            IsBusy = false;
        }

        private void OnLoadDetailFailed(Exception obj)
        {
            // The row is marked expanded even on failure, and Details keeps whatever value it held
            // before.
            IsBusy = false;
            IsExpanded = true;
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(MediaStrings.InitializationMediumDetailsLoadFailedInfoBarMessage));
        }

        /// <summary>
        /// Unlike ExpandDetails, args is dereferenced whenever the row is not busy, so callers must
        /// pass a non-null event.
        /// </summary>
        public void CollapseDetails(RowAllowEventArgs args)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }
            IsExpanded = false;
            args.Allow = true;
            args.Handled = true;
        }

        /// <summary>
        /// Passed to RunAsyncAndContinue as the work step; ToList runs the whole query inside that
        /// step, so the success callback receives a finished list.
        /// </summary>
        private List<Tuple<ElectronicComponent, EntryPoint, MechanicalComponent, Boolean>> LoadData()
        {
            return mediaManager.GetInitializationMediumDetails(Entity).ToList();
        }
    }

    /// <summary>
    /// Holds one detail row: an electronic component item and its newest initialization result,
    /// which may be null; both are fixed once the constructor has run.
    /// </summary>
    public class InitializationMediumDetail
    {
        public InitializationMediumDetail(ElectronicComponentItem electronicComponent, InitializationMediumResult result)
        {
            ElectronicComponent = electronicComponent;
            InitializationResult = result;
        }

        public ElectronicComponentItem ElectronicComponent { get; private set; }

        public InitializationMediumResult InitializationResult { get; private set; }
    }
}
