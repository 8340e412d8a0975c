/*
 * Exposes an entry point entity for binding: door, room, locking plan, order and lock data, counts
 * of pending and transferred jobs, and a picture as raw bytes, plus hierarchy editing and
 * validation from its base interfaces.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public interface IEntryPointViewModel : IEntityViewModel<EntryPoint>, IEditableEntityWithHierarchyViewModel, IValidatingViewModel
    {
        byte[] FullPicture { get; }

        string DoorNumber { get; }
        string RoomName { get; }
        int PendingJobs { get; }
        int TransferredJobs { get; }
        string LockingplanNumber { get; }
        int OrderNumber { get; }
        string Type { get; }
        string Info { get; }
        string Side { get; }
        string LockType { get; }
        string Accessories { get; }
        string Note { get; }
        /// <summary>
        /// Takes the entry point to show and returns an IEntryPointViewModel, the same setter
        /// pattern the component view models use.
        /// </summary>
        IEntryPointViewModel SetEntityEntryPoint(EntryPoint entryPoint);
        void ClearErrors();
        void RefreshPhoto();
        void LoadPhoto();
    }
}
