/*
 * Disposing the view first calls the view model's OnViewDispose and then runs the base disposal.
 */
namespace ObroRio.OssAccess.Core.Mvvm;

public abstract class MvvmViewBase<TViewModel> : MvvmComponentBase<TViewModel> where TViewModel : MvvmBlazor.ViewModel.ViewModelBase, IViewDispose
{
    protected override void Dispose(bool disposing)
    {
        BindingContext.OnViewDispose();

        base.Dispose(disposing);
    }
}
