using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Presentation.StatusBar.ViewModels;

namespace ObroRio.OssAccess.Presentation.StatusBar.Views;

public partial class SearchBarView : MvvmComponentBase<SearchBarViewModel>
{
}
