namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Standard
{
    using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common;

    /// <summary>
    /// Standard components have only the allowed list of their Standard and Focus base.
    /// </summary>
    public interface IStandardComponentItemViewModel : IStandardAndFocusComponentItemViewModel
    {
    }
}
