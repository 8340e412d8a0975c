/*
 * Blazor component base that takes its view model from dependency injection and sets it as the
 * binding context before the MvvmBlazor base initialises.
 */
using Microsoft.AspNetCore.Components;
using MvvmBlazor.Components;
using MvvmBlazor.ViewModel;

namespace ObroRio.OssAccess.Core.Mvvm;

public abstract class MvvmComponentBase<TViewModel> : MvvmBlazor.Components.MvvmComponentBase<TViewModel> where TViewModel : ViewModelBase
{
    [Inject]
    private TViewModel Model { get; set; } = null!;

    protected override void OnInitialized()
    {
        BindingContext = Model;

        base.OnInitialized();
    }
}
