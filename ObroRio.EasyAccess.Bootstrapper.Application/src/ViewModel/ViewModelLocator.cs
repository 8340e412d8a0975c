/*
 * Registers MainViewModel with the SimpleIoc container and makes that container the service
 * locator, so XAML can bind to the view model through Main.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace ObroRio.EasyAccess.Bootstrapper.Application.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
        }

        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();

        public static void Cleanup()
        {
        }
    }
}
