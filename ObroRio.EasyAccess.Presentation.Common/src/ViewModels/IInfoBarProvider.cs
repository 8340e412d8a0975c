/*
 * Gives whoever reads InfoBar access to a view-model's info bar service.
 */
namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public interface IInfoBarProvider
    {
        IInfoBarService InfoBar { get; }
    }
}
