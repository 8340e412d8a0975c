/*
 * Edits one entry point entity. Each editable property writes straight to the wrapped EntryPoint,
 * validates that property and raises change notification. The pending and transferred job counts
 * live only in this view model and are combined into a status text. The photo is reached through
 * the entity's Photo object, which is created on first write, and the manager loads it on demand.
 * SetEntityEntryPoint swaps the wrapped entity, or for null returns a separate null-object view
 * model.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class EntryPointViewModel : EditableEntityWithHierarchyViewModel<EntryPoint>, IEntryPointViewModel
    {
        private readonly IEntryPointsManager manager;

        public EntryPointViewModel(IEntryPointsManager manager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServicesFacade, IEntryPointMapPositionManager entryPointPositionManager)
            : base(manager.EntryPointsManipulator, unitOfWork, uiServicesFacade, entryPointPositionManager, null)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            // Kept for SetEntityEntryPoint and LoadPhoto.
            this.manager = manager;
        }

        /// <summary>
        /// Returns empty text rather than null when the entry point has no locking plan.
        /// </summary>
        public string LockingplanNumber
        {
            get
            {
                var l = Entity.Lockingplan;
                if (l != null)
                {
                    return l.LockingplanNumber;
                }
                return string.Empty;
            }
        }

        public int OrderNumber
        {
            get
            {
                return Entity.OrderNumber;
            }
            set
            {
                // The entity is written first, so validation sees the new value before the change
                // is announced. The string properties below follow the same order.
                Entity.OrderNumber = value;
                Validate(() => OrderNumber, p => p.OrderNumber);
                RaisePropertyChanged(() => OrderNumber);
            }
        }

        public string Type
        {
            get
            {
                return Entity.Type;
            }
            set
            {
                Entity.Type = value;
                Validate(() => Type, p => p.Type);
                RaisePropertyChanged(() => Type);
            }
        }

        public string Info
        {
            get
            {
                return Entity.Info;
            }
            set
            {
                Entity.Info = value;
                Validate(() => Info, p => p.Info);
                RaisePropertyChanged(() => Info);
            }
        }

        public string Side
        {
            get
            {
                return Entity.Side;
            }
            set
            {
                Entity.Side = value;
                Validate(() => Side, p => p.Side);
                RaisePropertyChanged(() => Side);
            }
        }

        public string LockType
        {
            get
            {
                return Entity.LockType;
            }
            set
            {
                Entity.LockType = value;
                Validate(() => LockType, p => p.LockType);
                RaisePropertyChanged(() => LockType);
            }
        }

        public string Accessories
        {
            get
            {
                return Entity.Accessories;
            }
            set
            {
                Entity.Accessories = value;
                Validate(() => Accessories, p => p.Accessories);
                RaisePropertyChanged(() => Accessories);
            }
        }

        public string Note
        {
            get
            {
                return Entity.Note;
            }
            set
            {
                Entity.Note = value;
                Validate(() => Note, p => p.Note);
                RaisePropertyChanged(() => Note);
            }
        }

        public string DoorNumber
        {
            get
            {
                return Entity.DoorNumber;
            }
            set
            {
                Entity.DoorNumber = value;
                Validate(() => DoorNumber, p => p.DoorNumber);
                RaisePropertyChanged(() => DoorNumber);
            }
        }

        public string RoomName
        {
            get
            {
                return Entity.RoomName;
            }
            set
            {
                Entity.RoomName = value;
                Validate(() => RoomName, p => p.RoomName);
                RaisePropertyChanged(() => RoomName);
            }
        }

        /// <summary>
        /// Pending comes first, so 3 pending and 5 transferred give "3 / 5". The property has no
        /// setter, so both count setters raise its notification.
        /// </summary>
        public string JobStatusText
        {
            get
            {
                return string.Format("{0} / {1}", pendingJobs, transferredJobs);
            }
        }

        /// <summary>
        /// These counts are not stored on the entity and are not validated.
        /// </summary>
        private int transferredJobs;

        public int PendingJobs
        {
            get { return pendingJobs; }
            set
            {
                pendingJobs = value;
                RaisePropertyChanged(() => PendingJobs);
                RaisePropertyChanged(() => JobStatusText);
            }
        }

        private int pendingJobs;

        public int TransferredJobs
        {
            get { return transferredJobs; }
            set
            {
                transferredJobs = value;
                RaisePropertyChanged(() => TransferredJobs);
                RaisePropertyChanged(() => JobStatusText);
            }
        }

        /// <summary>
        /// Reads null when no photo object exists. Writing creates the photo object if needed and
        /// hands the bytes to ImageHelper.SetFullImage.
        /// </summary>
        public byte[] FullPicture
        {
            get
            {
                return Entity.Photo == null ? null : Entity.Photo.Full;
            }
            set
            {
                if (Entity.Photo == null)
                {
                    Entity.Photo = new EntryPointPhoto();
                }
                ImageHelper.SetFullImage(value, Entity.Photo);
                RaisePropertyChanged(() => FullPicture);
            }
        }

        /// <summary>
        /// For null this instance keeps its entity and a NullEntryPointViewModel built from the
        /// same services is returned. Otherwise this instance wraps the given entry point and
        /// returns itself, so callers must use the returned value.
        /// </summary>
        public IEntryPointViewModel SetEntityEntryPoint(EntryPoint entryPoint)
        {
            if (entryPoint == null)
            {
                return new NullEntryPointViewModel(manager, UnitOfWork, UiServices, EntryPointPositionManager);
            }
            SetEntity(entryPoint);
            return this;
        }

        public void ClearErrors()
        {
            ErrorStack.Clear();
        }

        /// <summary>
        /// LoadPhoto raises no notification, so calling this afterwards is what makes bindings read
        /// FullPicture again.
        /// </summary>
        public void RefreshPhoto()
        {
            RaisePropertyChanged(() => FullPicture);
        }

        public void LoadPhoto()
        {
            manager.LoadPhotoForEntryPoint(Entity);
        }
    }
}
