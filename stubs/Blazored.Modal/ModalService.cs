// Stand-in for Blazored.Modal, which no registry here serves: only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace Blazored.Modal.Services
{
    public interface IModalService
    {
        /// <summary>Opens a modal showing <typeparamref name="TComponent"/> with the given parameters.</summary>
        IModalReference Show<TComponent>(string title, ModalParameters parameters, ModalOptions options) where TComponent : IComponent;
    }

    /// <summary>
    /// Keeps the open modals in the order they were shown. Every <see cref="CascadingBlazoredModal"/>
    /// that uses this service renders them and is told when the list changes.
    /// </summary>
    public class ModalService : IModalService
    {
        private readonly List<ModalReference> modals = new List<ModalReference>();

        internal event Action? Changed;

        internal IReadOnlyList<ModalReference> Modals
        {
            get { lock (modals) return modals.ToList(); }
        }

        public IModalReference Show<TComponent>(string title, ModalParameters parameters, ModalOptions options) where TComponent : IComponent
        {
            var reference = new ModalReference(this, typeof(TComponent), title, parameters ?? new ModalParameters(), options ?? new ModalOptions());
            lock (modals) modals.Add(reference);
            Changed?.Invoke();
            return reference;
        }

        internal void Close(ModalReference reference, ModalResult result)
        {
            bool removed;
            lock (modals) removed = modals.Remove(reference);
            if (!removed) return;
            Changed?.Invoke();
            reference.Complete(result);
        }
    }

    public class ModalReference : IModalReference
    {
        private readonly ModalService service;
        private readonly TaskCompletionSource<ModalResult> result = new TaskCompletionSource<ModalResult>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal ModalReference(ModalService service, Type componentType, string title, ModalParameters parameters, ModalOptions options)
        {
            this.service = service;
            ComponentType = componentType;
            Title = title;
            Parameters = parameters;
            Options = options;
        }

        public Type ComponentType { get; }

        public string Title { get; }

        public ModalParameters Parameters { get; }

        public ModalOptions Options { get; }

        public Task<ModalResult> Result => result.Task;

        public void Close() => Close(ModalResult.Ok());

        internal void Close(ModalResult modalResult) => service.Close(this, modalResult);

        internal void Complete(ModalResult modalResult) => result.TrySetResult(modalResult);
    }
}

namespace Blazored.Modal
{
    public interface IModalReference
    {
        /// <summary>Completes when the modal closes.</summary>
        Task<Services.ModalResult> Result { get; }

        /// <summary>Closes the modal from code; its result is <see cref="Services.ModalResult.Ok()"/>.</summary>
        void Close();
    }
}
