/*
 * Foreign view of a mechanical component row. It shows stored zeros as empty cells and lets the
 * status be edited through its localized name. Count and cylinder number map 0 to null and back.
 * The status property translates between StatusId and the names that IComponentsManager returns.
 * Most other Foreign properties simply pass values through from the entity or the entry point view
 * model. The status list is filled once in the constructor, and CreateEntity starts a new
 * component in the current user's locking plan.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Foreign
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Common.Services.Utils;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    using CommonStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Common.CommonStrings;

    /// <summary>
    /// Foreign view of a mechanical component that shows zero values as empty and edits status by
    /// its localized name.
    /// </summary>
    [PhilosophySpecific(Philosophy.Foreign)]
    public class MechanicalComponentEntryPointComponentsViewModel : ViewModels.MechanicalComponentEntryPointComponentsViewModel,
                                                         ICreateEntityViewModel<MechanicalComponent>,
                                                         IEditableEntityViewModel<MechanicalComponent>,
                                                         IEntityViewModelWithDetails<MechanicalComponent>,
                                                         IResetEntity
    {
        /// <summary>
        /// The components manager.
        /// </summary>
        private readonly IComponentsManager componentsManager;

        /// <summary>
        /// The current user manager.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Filled once in the constructor and never rebuilt, so the list does not change while this
        /// view model lives.
        /// </summary>
        private ObservableCollection<string> foreignStatuses;

        public MechanicalComponentEntryPointComponentsViewModel(
            IEntryPointsManager entryPointsManager,
        IComponentsManager componentsManager,
        IJobManager jobsManager,
        IMediaManager mediaManager,
        ICurrentUserManager currentUserManager,
        IUiServicesFacade uiServices,
        IUnitOfWorkService unitOfWork,
        IHierarchyLogic hierarchyLogic,
        IEntryPointMapPositionManager entryPointPositionManager,
        IDatesValidator datesValidator,
        ILogger logger,
        ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
            : base(entryPointsManager, componentsManager, jobsManager, mediaManager, currentUserManager, uiServices, unitOfWork, hierarchyLogic, entryPointPositionManager, datesValidator, logger, commandBus, viewModelParameters)
        {
            this.componentsManager = componentsManager;
            this.currentUserManager = currentUserManager;
            // Must run after componentsManager is assigned above, because it reads statuses
            // through that field.
            this.LoadStatusesCollection();
        }

        /// <summary>
        /// Zero is shown as empty. For example, a stored Count of 0 reads as null and 5 reads as 5.
        /// Setting null stores 0, so clearing the cell and entering 0 both end up as 0.
        /// </summary>
        public int? ForeignCount
        {
            get
            {
                return this.Entity.Count == 0 ? (int?)null : this.Entity.Count;
            }

            set
            {
                if (value.HasValue)
                {
                    this.Entity.Count = value.Value;
                }
                else
                {
                    this.Entity.Count = 0;
                }

                this.RaisePropertyChanged(() => this.ForeignCount);
            }
        }

        /// <summary>
        /// Same mapping as ForeignCount: a stored 0 reads as null, and setting null stores 0.
        /// </summary>
        public int? ForeignCylinderNumber
        {
            get
            {
                return this.Entity.CylinderNumber == 0 ? (int?)null : this.Entity.CylinderNumber;
            }

            set
            {
                if (value.HasValue)
                {
                    this.Entity.CylinderNumber = value.Value;
                }
                else
                {
                    this.Entity.CylinderNumber = 0;
                }

                this.RaisePropertyChanged(() => this.ForeignCylinderNumber);
            }
        }

        public string ForeignStatus
        {
            get
            {
                // With no StatusId the text is empty. A StatusId that has no localization shows
                // the "not available" text instead of null.
                return this.Entity.StatusId == null ? string.Empty : this.ComponentsManager.GetComponentStatusLocalization(this.Entity.StatusId.Value) ?? CommonStrings.NotAvailable;
            }

            set
            {
                // An empty or null entry clears the status instead of looking one up.
                if (string.IsNullOrEmpty(value))
                {
                    this.Entity.StatusId = null;
                    this.RaisePropertyChanged(() => this.ForeignStatus);
                    return;
                }

                // Names are compared after lowercasing both sides, so "OPEN" and "open" match the
                // same status. With no match, FirstOrDefault returns the default pair (0, null).
                var status = this.ComponentsManager.GetComponentStatusIdsAndNames(false).Where(g => g.Value.ToLower() == value.ToLower()).FirstOrDefault();
                // When no name matches, a message is shown and StatusId keeps its old value. No
                // change notification is raised.
                if (status.Equals(default(KeyValuePair<int, string>)))
                {
                    this.ShowMessage(string.Format("Component status: Value {0} does not exist!", value));
                    return;
                }

                this.Entity.StatusId = status.Key;
                this.RaisePropertyChanged(() => this.ForeignStatus);
            }
        }

        public ObservableCollection<string> ForeignStatuses
        {
            get
            {
                return this.foreignStatuses;
            }
        }

        /// <summary>
        /// Read-only pass-through values from the entry point view model and the entity, without
        /// the zero-to-empty mapping.
        /// </summary>
        public string ForeignDoorNumber
        {
            get
            {
                return this.EntryPointViewModel.DoorNumber;
            }
        }

        public string ForeignRoomName
        {
            get
            {
                return this.EntryPointViewModel.RoomName;
            }
        }

        public string ForeignPosition
        {
            get
            {
                return this.Entity.ForeignPosition;
            }
        }

        public string ForeignArticleNumber
        {
            get
            {
                return this.Entity.ArticleNumber;
            }
        }

        public string ForeignAlternativeArticle
        {
            get
            {
                return this.Entity.AlternativeArticle;
            }
        }

        public bool ForeignExistsAlternativeArticle
        {
            get
            {
                return this.Entity.ExistsAlternativeArticle;
            }
        }

        public string ForeignDescription1
        {
            get
            {
                return this.Entity.Description1;
            }
        }

        public string ForeignDescription2
        {
            get
            {
                return this.Entity.Description2;
            }
        }

        public string ForeignNote
        {
            get
            {
                return this.Entity.Note;
            }
        }

        public int ForeignId
        {
            get
            {
                return this.Entity.Id;
            }
        }

        /// <summary>
        /// The new component goes through InsertOrUpdate and IsNew is set before the current
        /// locking plan Id is assigned. SetEntity then makes the component the one this view model
        /// edits.
        /// </summary>
        public void CreateEntity()
        {
            MechanicalComponent component = this.componentsManager.CreateNewMechanicalComponent();
            this.componentsManager.MechanicalComponentManipulator.InsertOrUpdate(component);
            this.IsNew = true;
            component.LockingplanId = this.currentUserManager.GetCurrentLockingplanId();
            this.SetEntity(component);
        }

        private void ShowMessage(string messageCode)
        {
            this.UiServices.MessageBoxService.ShowMessage(messageCode);
        }

        private void LoadStatusesCollection()
        {
            // Only the names are kept for the list, and ForeignStatus maps a chosen name back to
            // its Id.
            IDictionary<int, string> statuses = this.componentsManager.GetComponentStatusIdsAndNames(true);
            this.foreignStatuses = new ObservableCollection<string>(statuses.Values);
        }
    }
}
