/*
 * Stands in for a missing mechanical-component view model. Each entity-facing property returns an
 * empty string, zero, false or null, IsEmpty is true, and validation always passes with no
 * messages. The injected components manager, UI services and logger are stored only so
 * SetEntityMechanicalComponent can build a real MechanicalComponentViewModel from them when a
 * component is supplied. The edit, entity-loading and validation-message methods have empty
 * bodies.
 */
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class NullMechanicalComponentViewModel : ViewModelBase, IMechanicalComponentViewModel
    {
        private readonly IComponentsManager componentsManager;
        private readonly IUiServicesFacade uiServices;
        private readonly ILogger logger;

        public int Id
        {
            get { return default(int); }
        }

        public MechanicalComponent Entity
        {
            get { return null; }
        }

        public bool IsNew
        {
            get { return default(bool); }
        }

        public bool IsEmpty
        {
            get { return true; }
        }

        public string Position
        {
            get { return string.Empty; }
        }

        public bool ExistsAlternativeArticle
        {
            get { return default(bool); }
        }

        public string AlternativeArticle
        {
            get { return string.Empty; }
        }

        public int CylinderNumber
        {
            get { return default(int); }
        }

        public int Count
        {
            get { return default(int); }
        }

        /// <summary>
        /// Both commands return null, so a bound control is given no command to execute.
        /// </summary>
        public ICommand PositionClicked
        {
            get { return null; }
        }

        public ICommand LinkClickedCommand
        {
            get { return null; }
        }

        public string ArticleNumber
        {
            get { return string.Empty; }
        }

        public string Status
        {
            get { return string.Empty; }
        }

        public string Description1
        {
            get { return string.Empty; }
        }

        public string Description2 
        {
            get { return string.Empty; }
        }

        public string Note
        {
            get { return string.Empty; }
        }

        public string ComponentStatus
        {
            get { return string.Empty; }

        }

        /// <summary>
        /// No argument is checked for null; each is stored as given and later handed to
        /// MechanicalComponentViewModel. Error and ErrorStack are assigned here so both are
        /// non-null from construction on, although no method in this class adds to ErrorStack.
        /// </summary>
        public NullMechanicalComponentViewModel(IComponentsManager componentsManager, IUiServicesFacade uiServices, ILogger logger)
        {
            this.componentsManager = componentsManager;
            this.uiServices = uiServices;

            Error = string.Empty;
            ErrorStack = new ValidationErrorMessageStack();
            this.logger = logger;
        }

        /// <summary>
        /// BeginEdit, EndEdit and CancelEdit are empty; unlike the entry-point placeholder, this
        /// class has no edit-mode flag to track.
        /// </summary>
        public void BeginEdit()
        {
        }

        public void EndEdit()
        {

        }

        public void CancelEdit()
        {

        }

        public string this[string columnName]
        {
            get
            {
                return string.Empty;
            }
        }

        public string Error { get; private set; }

        public ValidationErrorMessageStack ErrorStack { get; private set; }

        /// <summary>
        /// Returns true without touching Error, which keeps the empty string set in the
        /// constructor.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        public bool IsValid
        {
            get { return true; }
        }

        public void SetValidationMessage(string property, string message)
        {
        }

        public void AppendValidationMessage(string property, string message)
        {
        }

        public void DeleteValidationMessages(string property)
        {
        }

        public void SetEntity(MechanicalComponent entity)
        {

        }

        public void SetInternalsFrom(IEntityViewModel<MechanicalComponent> other)
        {
        }

        public void CreateEntity()
        {
        }

        #region [IMechanicalComponentViewModel Members]

        /// <summary>
        /// A null component returns this placeholder itself. Otherwise a new
        /// MechanicalComponentViewModel is created from the three stored services and filled
        /// through SetEntity, and this instance stays unchanged.
        /// </summary>
        public IMechanicalComponentViewModel SetEntityMechanicalComponent(MechanicalComponent mechanicalComponent)
        {
            if (mechanicalComponent == null)
                return this;

            var mechanicalComponentViewModel = new MechanicalComponentViewModel(componentsManager, uiServices, logger);
            mechanicalComponentViewModel.SetEntity(mechanicalComponent);

            return mechanicalComponentViewModel;
        }

        #endregion

        public void RaisePropertyChanged()
        {
        }

        public int OrderNumber
        {
            get { return default(int); }
        }
    }
}
