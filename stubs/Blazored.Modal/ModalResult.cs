// Stand-in for Blazored.Modal, which no registry here serves: only the members the project calls.
namespace Blazored.Modal.Services
{
    /// <summary>How a modal was closed: confirmed (optionally with data) or cancelled.</summary>
    public class ModalResult
    {
        private ModalResult(object? data, bool cancelled)
        {
            Data = data;
            Cancelled = cancelled;
        }

        public object? Data { get; }

        public bool Cancelled { get; }

        public static ModalResult Ok() => new ModalResult(null, false);

        public static ModalResult Ok(object? data) => new ModalResult(data, false);

        public static ModalResult Cancel() => new ModalResult(null, true);
    }
}
