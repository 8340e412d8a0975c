/*
 * Contract for the lost medium wizard view model, which loads its data for the id of the medium to
 * deny.
 */
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels
{
    public interface ILostMediumWizardViewModel : ISaveCommandViewModel, ICancelCommandViewModel, IInfoBarProvider
    {
        void LoadData(int mediumIdToDeny);
    }
}
