/*
 * Holds the bindable state of an info bar: a description, a source string, an action command and
 * the command's button text. Each setter uses the MvvmLight Set helper, which stores the value and
 * raises PropertyChanged when it differs.
 */
using ObroRio.EasyAccess.Presentation.Common.Commands;
using System.Windows.Input;
using ObroRio.EasyAccess.Presentation.Common.Localization;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class InfoBarViewModel : ViewModelBase
    {
        private string description;
        private ICommand actionCommand;
        private string actionCommandText;
        private string source;

        public string Description
        {
            get { return this.description; }
            set { this.Set(() => this.Description, ref this.description, value); }
        }

        /// <summary>
        /// A subclass can override the getter to return its own command. In that case values stored
        /// through the setter are never read back.
        /// </summary>
        public virtual ICommand ActionCommand
        {
            get { return this.actionCommand; }
            set { this.Set(() => this.ActionCommand, ref this.actionCommand, value); }
        }

        public string ActionCommandText
        {
            // A null stored text falls back to the localized reload text, so setting null restores
            // the default label.
            get { return this.actionCommandText ?? PresentationCommonStrings.InfoBarReloadText; }
            set { this.Set(() => this.ActionCommandText, ref this.actionCommandText, value); }
        }

        public string Source
        {
            get { return this.source; }
            set { this.Set(() => this.Source, ref this.source, value); }
        }
    }
}
