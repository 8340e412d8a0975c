using GalaSoft.MvvmLight;

namespace ObroRio.EasyAccess.Bootstrapper.Application.ViewModel
{
    /// <summary>
    /// Root view model shared by every main window instance.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {

    }
}
