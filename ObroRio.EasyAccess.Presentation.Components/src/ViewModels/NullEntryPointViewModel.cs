/*
 * Stands in for a missing entry-point view model. Nearly every data property returns an empty
 * string, zero, false or null, and IsEmpty returns true so callers can tell it apart from a loaded
 * one. The four injected services are kept only so SetEntityEntryPoint can pass them to a real
 * EntryPointViewModel once an entity exists, and IsDirty reads through to the shared unit of work.
 * Edit calls only flip IsInEditMode, validation always succeeds, and the methods that take a
 * completion callback invoke it at once so a caller waiting on it continues.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class NullEntryPointViewModel : ViewModelBase, IEntryPointViewModel
    {
        /// <summary>
        /// These four services are held only for SetEntityEntryPoint, which passes them unchanged
        /// to a new EntryPointViewModel; IsDirty also reads unitOfWork.
        /// </summary>
        private readonly IEntryPointsManager entryPointsManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IUiServicesFacade uiServicesFacade;
        private readonly IEntryPointMapPositionManager entryPointPositionManager;

        public bool IsExpanded
        {
            get { return default(bool); }
        }

        public string LockingplanNumber
        {
            get { return string.Empty; }
        }

        public int OrderNumber
        {
            get { return default(int); }
        }

        public string Type
        {
            get { return string.Empty; }
        }

        public string Info
        {
            get { return string.Empty; }
        }

        public string Side
        {
            get { return string.Empty; }
        }

        public string LockType
        {
            get { return string.Empty; }
        }

        public string Accessories
        {
            get { return string.Empty; }
        }

        public string Note
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The hierarchy lists return null rather than an empty sequence, so a consumer that
        /// enumerates them has to check for null first.
        /// </summary>
        public IEnumerable<HierarchyItem> AvailableProperties
        {
            get { return null; }
        }

        public IEnumerable<HierarchyItem> AvailableBuildings
        {
            get { return null; }
        }

        public IEnumerable<HierarchyItem> AvailableFloors
        {
            get { return null; }
        }

        public IEnumerable<HierarchyItem> AvailableCompanies
        {
            get { return null; }
        }

        public int Id
        {
            get { return default(int); }
        }

        public EntryPoint Entity
        {
            get { return null; }
        }

        public bool IsNew
        {
            get { return default(bool); }
        }

        /// <summary>
        /// This is true while IsNew and the other flags are false, which is what lets callers
        /// detect the placeholder.
        /// </summary>
        public bool IsEmpty
        {
            get { return true; }
        }

        /// <summary>
        /// Unlike the surrounding read-only properties, this is a plain settable auto-property, so
        /// a value assigned to it is kept.
        /// </summary>
        public string IsBusyHeader { get; set; }

        public byte[] FullPicture
        {
            get { return null; }
        }

        public string PropertyName
        {
            get { return string.Empty; }
        }

        public string BuildingName
        {
            get { return string.Empty; }
        }

        public string FloorName
        {
            get { return string.Empty; }
        }

        public string TenantCompany
        {
            get { return string.Empty; }
        }

        public int? PropertyId
        {
            get { return default(int?); }
        }

        public int? BuildingId
        {
            get { return default(int?); }
        }

        public int? FloorId
        {
            get { return default(int?); }
        }

        public int? CompanyId
        {
            get { return default(int?); }
        }

        public string DoorNumber
        {
            get { return string.Empty; }
        }

        public string RoomName
        {
            get { return string.Empty; }
        }

        public int PendingJobs
        {
            get { return default(int); }
        }

        public int TransferredJobs
        {
            get { return default(int); }
        }

        /// <summary>
        /// BeginEdit, EndEdit and CancelEdit only set IsInEditMode. Nothing is saved or rolled
        /// back, so EndEdit and CancelEdit behave the same way.
        /// </summary>
        public void BeginEdit()
        {
            IsInEditMode = true;
        }

        public void EndEdit()
        {
            IsInEditMode = false;
        }

        public void CancelEdit()
        {
            IsInEditMode = false;
        }

        public bool IsInEditMode { get; private set; }

        /// <summary>
        /// The answer comes from the injected unit of work, so it reflects changes other code made
        /// through that shared unit of work, not anything held in this instance.
        /// </summary>
        public bool IsDirty
        {
            get { return unitOfWork.IsDirty; }
        }

        public bool OwnsUnitOfWork
        {
            get { return false; }
        }

        /// <summary>
        /// The body is empty, so callback is never invoked, unlike the callbacks passed to
        /// RefreshExpandedDetails and ExpandDetails.
        /// </summary>
        public void EndEditAsync(System.Action<Exception> callback)
        {
        }

        /// <summary>
        /// No column ever has an error message, which matches Validate and IsValid always reporting
        /// success.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// This stays null until Validate runs and sets it to an empty string.
        /// </summary>
        public string Error { get; private set; }

        public bool Validate()
        {
            Error = string.Empty;
            return true;
        }

        public bool IsValid
        {
            get { return true; }
        }

        public void SetValidationMessage(string property, string message)
        {
        }

        public void AppendValidationMessage(string property, string message)
        {
        }

        public void DeleteValidationMessages(string property)
        {
        }

        /// <summary>
        /// Only uiServicesFacade is checked for null. The other three services are stored as given
        /// and later passed on unchecked by SetEntityEntryPoint.
        /// </summary>
        public NullEntryPointViewModel(IEntryPointsManager entryPointsManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServicesFacade, IEntryPointMapPositionManager entryPointPositionManager)
        {
            if (uiServicesFacade == null) throw new ArgumentNullException("uiServicesFacade");
            this.entryPointsManager = entryPointsManager;
            this.unitOfWork = unitOfWork;
            this.uiServicesFacade = uiServicesFacade;
            this.entryPointPositionManager = entryPointPositionManager;
        }

        public void SetEntity(EntryPoint entity)
        {
        }

        public void SetInternalsFrom(IEntityViewModel<EntryPoint> other)
        {
        }

        public void CreateEntity()
        {
        }

        public void RaisePropertyChanged()
        {
        }

        /// <summary>
        /// Swaps the placeholder out for a real view model. A null entity returns this same
        /// instance, so the result is still empty; otherwise a new EntryPointViewModel is built
        /// with the same four services and loaded through SetEntity. This instance itself is not
        /// changed in either case.
        /// </summary>
        public IEntryPointViewModel SetEntityEntryPoint(EntryPoint entryPoint)
        {
            if (entryPoint == null)
                return this;

            var entryPointViewModel = new EntryPointViewModel(entryPointsManager, unitOfWork, uiServicesFacade, entryPointPositionManager);
            entryPointViewModel.SetEntity(entryPoint);
            return entryPointViewModel;
        }

        public void ClearErrors()
        {
        }

        public void RefreshPhoto()
        {
        }

        public void LoadPhoto()
        {
        }

        public void SetAvailableHierarchyTree(IEnumerable<Hierarchy> hierarchyList)
        {
        }

        public void HierarchyListCleanup()
        {
        }

        public void ApplyHierarchyChange()
        {
        }

        /// <summary>
        /// With no details to load, doneCallback, if given, is invoked immediately; ExpandDetails
        /// below does the same.
        /// </summary>
        public void RefreshExpandedDetails(Action doneCallback = null)
        {
            if (doneCallback != null)
                doneCallback();
        }

        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            if (doneCallback != null)
                doneCallback();
        }

        /// <summary>
        /// Nothing is ever expanded here, so there is nothing for a collapse to undo.
        /// </summary>
        public void CollapseDetails(RowAllowEventArgs args)
        {
        }
    }
}
