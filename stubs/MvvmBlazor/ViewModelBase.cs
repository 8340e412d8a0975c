// Stand-in for MvvmBlazor, which no registry here serves: only the members the project calls.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MvvmBlazor.ViewModel
{
    /// <summary>
    /// Base of the view models. The component bound to it forwards its lifecycle methods here
    /// (<see cref="OnInitialized"/> … <see cref="OnAfterRenderAsync"/>, <see cref="ShouldRender"/>),
    /// and <see cref="StateHasChanged"/> re-renders every component bound to this view model.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>Raised by <see cref="StateHasChanged"/>; the bound components re-render on it.</summary>
        internal event Action? RenderRequested;

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>Re-renders the components bound to this view model, on their renderer's thread.</summary>
        protected void StateHasChanged() => RenderRequested?.Invoke();

        public virtual void OnInitialized()
        {
        }

        public virtual Task OnInitializedAsync() => Task.CompletedTask;

        public virtual void OnParametersSet()
        {
        }

        public virtual Task OnParametersSetAsync() => Task.CompletedTask;

        public virtual void OnAfterRender(bool firstRender)
        {
        }

        public virtual Task OnAfterRenderAsync(bool firstRender) => Task.CompletedTask;

        public virtual bool ShouldRender() => true;
    }
}
