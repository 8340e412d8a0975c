using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Common.Wizard
{
    /// <summary>
    /// Interface for page in the Navigation. Defines methods called for responsibility.
    /// </summary>
    public interface INavigationPage : INotifyPropertyChanged
    {
        /// <summary>
        /// Method called before the navigator is going to change the view.
        /// Provide here validation of the page.
        /// </summary>
        /// <param name="context">Global wizard context,which is given to every page, which contains the data</param>
        /// <returns>Return true, if you want ot change the view, return false if to not allow to change the view.</returns>
        bool NavigatingFrom(WizardContext context);

        /// <summary>
        /// Method called after the wizard got the view of the page and so the page is in contact with navigator.
        /// Every partial information from the Context should be realized here.Provide here validation of the page.
        /// </summary>
        /// <param name="context">Global wizard context,which is given to every page, which contains the data</param>
        /// <param name="host">Wizard host which is sent to the pages in this method.It is mainly used for calling the buttons(they are created in navigator host)</param>
        void NavigatingTo(WizardContext context, IWizardHost host);
    }

}
