namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    using Common;
    using Common.Commands;
    using Common.Messages;
    using Common.ViewModels;
    using CustomControls;
    using Data.DataLayer.Repositories;
    using Data.Model.Common;
    using Data.Model.Helpers;
    using Data.Model.Reports;
    using Data.Model.UserPreferences;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Common.Services.Settings;
    using ObroRio.EasyAccess.Common.Localization.Model.Report;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    /// <summary>
    /// Viewmodel to set the report template in the settings.
    /// </summary>
    public class TemplateViewModel : ViewModelBase, IInfoBarProvider
    {
        #region Fields (18)

        /// <summary>Language id of the german report template texts.</summary>
        private const int GermanLanguageId = 2;

        /// <summary>Language id of the french report template texts.</summary>
        private const int FrenchLanguageId = 3;

        /// <summary>Command to save the modified template</summary>
        private readonly ICommand saveTemplateCommand;

        /// <summary>Command to cancel the template change</summary>
        private readonly ICommand cancelTemplateCommand;

        /// <summary>Command to edit the template</summary>
        private readonly ICommand editTemplateCommand;

        /// <summary>
        /// Manager of report templates.
        /// </summary>
        private readonly IReportTemplateManager reportTemplateManager;

        /// <summary>
        /// Manager of application language options.
        /// </summary>
        private readonly ILanguageOptionManager languageOptionManager;

        /// <summary>
        /// Manager of the current user.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Unit of work of the database.
        /// </summary>
        private readonly IUnitOfWork unitOfWork;

        /// <summary>
        /// Infobar Service to present messages to the user
        /// </summary>
        private readonly IInfoBarService infoBar;

        /// <summary>
        /// Selection of language combobox items.
        /// </summary>
        private readonly IDictionary<int, string> languages;

        /// <summary>
        /// Current settings object
        /// </summary>
        private readonly UserApplicationSettings userSettings;

        /// <summary>A list of available report text versions.</summary>
        private Dictionary<int, string> reportTemplateTextVersion;

        /// <summary>
        /// Selection of report template combobox items.
        /// </summary>
        private IDictionary<int, string> reportTemplateIdsAndNames;

        /// <summary>The selected report template id.</summary>
        private int selectedTemplateNameId;

        /// <summary>Indicates whether a modification of the report template is in progess.</summary>
        private bool isEditMode;

        /// <summary>The german template content view model.</summary>
        private TemplateContentViewModel germanTemplateContentViewModel;

        /// <summary>The french template content view model.</summary>
        private TemplateContentViewModel frenchTemplateContentViewModel;

        /// <summary>The report template.</summary>
        private ReportTemplate reportTemplate;

        /// <summary>Store for the initial menu values</summary>
        private Dictionary<string, int> defaultValueStore;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        ///     Initializes a new instance of the <see cref="TemplateViewModel" /> class.
        /// </summary>
        /// <param name="reportTemplateManager">The report template manager.</param>
        /// <param name="languageOptionManager">The language option manager.</param>
        /// <param name="currentUserManager">The current user manager</param>
        /// <param name="unitOfWork">The unit of work.</param>
        /// <param name="infobarService">The infobar service</param>
        /// <exception cref="System.ArgumentNullException">reportTemplateManager
        /// or
        /// unitOfWork
        /// or
        /// infobarService</exception>
        public TemplateViewModel(IReportTemplateManager reportTemplateManager, ILanguageOptionManager languageOptionManager,  ICurrentUserManager currentUserManager, IUnitOfWork unitOfWork, IInfoBarService infobarService)
        {
            if (reportTemplateManager == null)
            {
                throw new ArgumentNullException("reportTemplateManager");
            }

            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }

            if (infobarService == null)
            {
                throw new ArgumentNullException("infobarService");
            }

            this.reportTemplateManager = reportTemplateManager;
            this.languageOptionManager = languageOptionManager;
            this.currentUserManager = currentUserManager;

            // The settings object is read once and kept. Every menu setter below writes into it,
            // and nothing is stored until SaveTemplate passes it back to the user manager.
            userSettings = currentUserManager.GetCurrentUserApplicationSettings();

            this.unitOfWork = unitOfWork;
            infoBar = infobarService;

            // Get languages from enumeration
            languages = GetLanguages();

            // Commands
            saveTemplateCommand = new SafeRelayCommand(SaveTemplate, CanExecuteSave);
            // Cancel shares the save predicate, so save and cancel are enabled only while in edit
            // mode, and edit only outside it.
            cancelTemplateCommand = new SafeRelayCommand(CancelTemplateChange, CanExecuteSave);
            editTemplateCommand = new SafeRelayCommand(EditTemplate, CanExecuteEdit);

            // Register the message handler
            MessengerInstance.Register<BackstageCloseMessage>(this, true, UpdateInfoBar);

            //Min value in Property SelectedTextVersionId in UserPreferences empty
            if (userSettings.DefaultTemplateTextVersionId == 0)
            {
                // A zero text version is treated as unset, and version 1 is used instead.
                userSettings.DefaultTemplateTextVersionId = ReportTemplateTextVersion.TypeA;
            }

            // Set default value
            if (userSettings.DefaultTemplatePrintOperationId == 0)
            {
                userSettings.DefaultTemplatePrintOperationId = PrintOperation.AskBeforePrint;
            }
            
            // Set default language
            if (userSettings.DefaultTemplateLanguageOptionId == 0)
            {
                userSettings.DefaultTemplateLanguageOptionId = LanguageOption.German;
            }

            // Clears any message left on the infobar before this view model existed.
            infoBar.ClearInfoBar();

            // Must run after the zero defaults above. The content view models receive
            // DefaultTemplateTextVersionId, and StoreInitialMenuValues records these values as the
            // state that cancel restores.
            InitializeViewModel();
        }

        #endregion Constructors
        
        #region Properties (14)

        /// <summary>
        /// Gets the infobar service
        /// </summary>
        public IInfoBarService InfoBar
        {
            get
            {
                return infoBar;
            }
        }

        /// <summary>
        ///     Gets the selection of possible languages.
        /// </summary>
        /// <value>
        ///     The languages.
        /// </value>
        public Dictionary<int, string> Languages
        {
            get
            {
                // Each read returns a copy, so a consumer cannot alter the stored language list.
                return new Dictionary<int, string>(languages);
            }
        }

        /// <summary>
        ///     Gets or sets the selection of possible report templates.
        /// </summary>
        /// <value>
        ///     The report template ids and names.
        /// </value>
        public IDictionary<int, string> ReportTemplateIdsAndNames
        {
            get
            {
                return reportTemplateIdsAndNames;
            }

            set
            {
                reportTemplateIdsAndNames = value;
                RaisePropertyChanged(() => ReportTemplateIdsAndNames);
            }
        }

        /// <summary>
        ///     Gets or sets the selected report template id.
        /// </summary>
        /// <value>
        ///     The selected report template id.
        /// </value>
        public int SelectedTemplateNameId
        {
            get
            {
                return selectedTemplateNameId;
            }

            set
            {
                selectedTemplateNameId = value;
                RaisePropertyChanged(() => SelectedTemplateNameId);
                RaisePropertyChanged(() => FullPicture);
                // Both content view models must already exist. They are created in the
                // constructor, so this setter only works after initialization.
                GermanTemplateContentViewModel.TemplateId = selectedTemplateNameId;
                FrenchTemplateContentViewModel.TemplateId = selectedTemplateNameId;
                // Reassigns the current setting so that its change notification is raised along
                // with the new template.
                DefaultOperationId = userSettings.DefaultTemplatePrintOperationId;
            }
        }

        /// <summary>
        /// Gets or sets the full picture.
        /// </summary>
        /// <value>
        /// The full picture.
        /// </value>
        public byte[] FullPicture
        {
            get
            {
                if (reportTemplate.Logo != null)
                {
                    return reportTemplate.Logo.Full;
                }

                return null;
            }

            set
            {
                // Byte arrays are compared by reference, so a new array with identical bytes still
                // counts as a change and enters edit mode.
                if (FullPicture != value)
                {
                    // A new photo object is attached only when the first template returned by the
                    // manager has none. Otherwise the image is written into the existing logo.
                    var db = reportTemplateManager.GetReportTemplates().FirstOrDefault();
                    if (db != null && db.Logo == null)
                    {
                        reportTemplate.Logo = new ReportTemplatePhoto();
                    }

                    ImageHelper.SetFullImage(value, reportTemplate.Logo);
                    // Entering edit mode here also blocks leaving the backstage until save or
                    // cancel.
                    IsEditMode = true;
                }

                // Raised even without a change so the bound image refreshes.
                RaisePropertyChanged(() => FullPicture);
            }
        }

        /// <summary>Gets or sets the default report operation.</summary>
        public int DefaultOperationId
        {
            get
            {
                return userSettings.DefaultTemplatePrintOperationId;
            }

            set
            {
                userSettings.DefaultTemplatePrintOperationId = value;
                RaisePropertyChanged(() => DefaultOperationId);
            }
        }

        /// <summary>Gets or sets a value indicating whether this instance is in edit mode.</summary>
        /// <value><c>true</c> if this instance is in edit mode; otherwise, <c>false</c>.</value>
        public bool IsEditMode
        {
            get 
            { 
                return isEditMode; 
            }
            
            set 
            {
                isEditMode = value;
                // Sent on every assignment, including false, so the backstage block is lifted as
                // soon as edit mode ends.
                SetBackStageBlockState(isEditMode);
                RaisePropertyChanged(() => IsEditMode);
            }
        }

        /// <summary>Gets the save command.</summary>
        public ICommand SaveTemplateCommand
        {
            get
            {
                return saveTemplateCommand;
            }
        }

        /// <summary>Gets the cancel command.</summary>
        public ICommand CancelTemplateCommand
        {
            get
            {
                return cancelTemplateCommand;
            }
        }

        /// <summary>Gets the edit command.</summary>
        public ICommand EditTemplateCommand
        {
            get
            {
                return editTemplateCommand;
            }
        }
        
        /// <summary>
        ///     Gets the selection of possible report template text versions.
        /// </summary>
        /// <value>
        ///     The report template text versions.
        /// </value>
        public Dictionary<int, string> TextVersionsList
        {
            get
            {
                return reportTemplateTextVersion;
            }
        }
        
        /// <summary>
        /// Gets or sets the german template content view model.
        /// </summary>
        /// <value>
        /// The german template content view model.
        /// </value>
        public TemplateContentViewModel GermanTemplateContentViewModel
        {
            get
            {
                return germanTemplateContentViewModel;
            }

            set
            {
                germanTemplateContentViewModel = value;
                RaisePropertyChanged(() => GermanTemplateContentViewModel);
            }
        }
       
        /// <summary>
        /// Gets or sets the french template content view model.
        /// </summary>
        /// <value>
        /// The french template content view model.
        /// </value>
        public TemplateContentViewModel FrenchTemplateContentViewModel
        {
            get
            {
                return frenchTemplateContentViewModel;
            }

            set
            {
                frenchTemplateContentViewModel = value;
                RaisePropertyChanged(() => FrenchTemplateContentViewModel);
            }
        }

        /// <summary>The selected report language.</summary>
        public int SelectedLanguage
        {
            get
            {
                if (userSettings == null)
                {
                    // With no settings object, German is reported as the selected language.
                    return LanguageOption.German;
                }

                return userSettings.DefaultTemplateLanguageOptionId;
            }

            set
            {
                userSettings.DefaultTemplateLanguageOptionId = value;
                RaisePropertyChanged(() => SelectedLanguage);
            }
        }

        #endregion Properties

        #region Methods (14)
        
        /// <summary>
        ///     Gets the available languages for printing and displaying reports.
        /// </summary>
        /// <returns>Dictionary of language combobox items.</returns>
        private IDictionary<int, string> GetLanguages()
        {
            return languageOptionManager.GetLanguageOptions();
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        private void InitializeViewModel()
        {
            InitReportTemplateIdsAndNames();
            // An empty dictionary yields the default pair, so the selected id becomes 0. This id
            // and the text versions must be set before InitReportTemplates, which passes both to
            // the content view models.
            selectedTemplateNameId = ReportTemplateIdsAndNames.FirstOrDefault().Key;
            reportTemplateTextVersion = reportTemplateManager.GetIdsAndNamesDictionary();
            InitReportTemplates();
            // Captured last, once defaults and view models exist, as the baseline for cancel.
            StoreInitialMenuValues();
        }

        /// <summary>Determines whether this instance [can execute save] the specified parameter.</summary>
        /// <returns><c>true</c> if this instance [can execute save] the specified parameter; otherwise, <c>false</c>.</returns>
        private bool CanExecuteSave()
        {
            return IsEditMode;
        }

        /// <summary>Determines whether this instance [can execute edit] the specified parameter.</summary>
        /// <returns><c>true</c> if this instance [can execute edit] the specified parameter; otherwise, <c>false</c>.</returns>
        private bool CanExecuteEdit()
        {
            return !IsEditMode;
        }

        /// <summary>Set edit mode globally.</summary>
        /// <param name="isModified">if set to <c>true</c> the template window mode is edit mode; Otherwise <c>false</c> .</param>
        private void SetBackStageBlockState(bool isModified)
        {
            MessengerInstance.Send(new BlockBackStageViewClosing { IsBlock = isModified });
        }

        /// <summary>Saves the changed template settings.</summary>
        private void SaveTemplate()
        {
            // User settings are saved first, then the unit of work commits the template edits. If
            // either call throws, edit mode stays on and the backstage stays blocked.
            currentUserManager.SaveCurrentUserApplicationSettings(userSettings);
            unitOfWork.SaveChanges();
            StoreInitialMenuValues();
            IsEditMode = false;
            UpdateInfoBar();
        }

        /// <summary>Cancels the template modifications.</summary>
        private void CancelTemplateChange()
        {
            // Texts of both languages are reverted before the templates and logos they belong to.
            foreach (var rtt in GermanTemplateContentViewModel.ReportTemplateText)
            {
                reportTemplateManager.RevertReportTemplateText(rtt);
            }

            foreach (var rtt in FrenchTemplateContentViewModel.ReportTemplateText)
            {
                reportTemplateManager.RevertReportTemplateText(rtt);
            }
            
            foreach (var rt in reportTemplateManager.GetReportTemplates())
            {
                reportTemplateManager.RevertReportTemplate(rt);
            }

            // Each key is a name id and is mapped to a template id. Entries that map to no
            // template are skipped.
            foreach (var idAndName in ReportTemplateIdsAndNames)
            {
                var selectedReportTemplateId = reportTemplateManager.GetReportTemplateIdFromNameId(idAndName.Key);

                if (selectedReportTemplateId != null)
                {
                    reportTemplateManager.RevertReportTemplateLogo(reportTemplateManager.GetReportTemplate(selectedReportTemplateId.Value).Logo);
                    reportTemplateManager.RevertReportTemplate(reportTemplateManager.GetReportTemplate(selectedReportTemplateId.Value));
                }
            }

            // Reassigning through the setter refreshes the view after the logo revert. If the
            // setter sees a different array it sets edit mode, which is cleared two steps later,
            // so this order must hold.
            FullPicture = reportTemplate.Logo != null ? reportTemplate.Logo.Full : null;
            RevertMenuChanges();
            IsEditMode = false;
            UpdateInfoBar();
        }

        /// <summary>
        /// Stores the initial menu values
        /// </summary>
        private void StoreInitialMenuValues()
        {
            // Keys must match those read in RevertMenuChanges, where a missing key throws
            // KeyNotFoundException.
            defaultValueStore = new Dictionary<string, int>();
            defaultValueStore["SelectedLanguage"] = SelectedLanguage;
            defaultValueStore["SelectedTextVersionId"] = SelectedTextVersionId;
            defaultValueStore["SelectedTemplateNameId"] = SelectedTemplateNameId;
            defaultValueStore["GermanTemplateContentViewModel.SelectedTextVersionId"] = GermanTemplateContentViewModel.SelectedTextVersionId;
            defaultValueStore["FrenchTemplateContentViewModel.SelectedTextVersionId"] = FrenchTemplateContentViewModel.SelectedTextVersionId;
            defaultValueStore["DefaultOperationId"] = DefaultOperationId;
        }

        /// <summary>
        /// Revert menu change to default (initial) values
        /// </summary>
        private void RevertMenuChanges()
        {
            SelectedLanguage = defaultValueStore["SelectedLanguage"];
            SelectedTextVersionId = defaultValueStore["SelectedTextVersionId"];
            // This setter also passes the id to both content view models, so their text versions
            // are restored after it.
            SelectedTemplateNameId = defaultValueStore["SelectedTemplateNameId"];
            GermanTemplateContentViewModel.SelectedTextVersionId = defaultValueStore["GermanTemplateContentViewModel.SelectedTextVersionId"];
            FrenchTemplateContentViewModel.SelectedTextVersionId = defaultValueStore["FrenchTemplateContentViewModel.SelectedTextVersionId"];
            DefaultOperationId = defaultValueStore["DefaultOperationId"];
        }

        /// <summary>Edits the template.</summary>
        private void EditTemplate()
        {
            IsEditMode = true;
        }

        /// <summary>
        ///     Gets the available report templates and stores them in a dictionary-object.
        /// </summary>
        private void InitReportTemplateIdsAndNames()
        {
            var dict = reportTemplateManager.GetReportTemplateIdsAndNames(false);
            var dictionary = new Dictionary<int, string>();

            foreach (var entry in dict)
            {
                // Values are localized through the template name resources, while keys stay the
                // manager's name ids.
                dictionary[entry.Key] = LocalizeKeyCode(entry.Value, ObroRio.EasyAccess.Common.Localization.Model.Report.ReportTemplateName.EnumNames.ResourceManager);
            }

            reportTemplateIdsAndNames = dictionary;
        }
        
        /// <summary>
        /// Inits the report templates.
        /// </summary>
        private void InitReportTemplates()
        {
            // Only the first template returned supplies the logo shown and edited on this view.
            reportTemplate = reportTemplateManager.GetReportTemplates().FirstOrDefault();
            UpdateTemplateContentViewModel();
        }

        /// <summary>The version of all  report pages.</summary>
        public int SelectedTextVersionId
        {
            get
            {
                return userSettings.DefaultTemplateTextVersionId;
            }

            set
            {
                userSettings.DefaultTemplateTextVersionId = value;
                RaisePropertyChanged(() => SelectedTextVersionId);
            }
        }

        /// <summary>Updates the template content view model.</summary>
        private void UpdateTemplateContentViewModel()
        {
            var germanReportTemplateTextCollection = reportTemplateManager.GetReportTemplateTextsForLanguage(GermanLanguageId);
            var frenchReportTemplateTextCollection = reportTemplateManager.GetReportTemplateTextsForLanguage(FrenchLanguageId);

            // The fields are set directly, so no change notification is raised. This runs only
            // during construction, when no handler can be attached yet.
            germanTemplateContentViewModel = new TemplateContentViewModel(
                TextVersionsList,
                germanReportTemplateTextCollection,
                SelectedTemplateNameId,
                userSettings.DefaultTemplateTextVersionId,
                GermanLanguageId);

            frenchTemplateContentViewModel = new TemplateContentViewModel(
                TextVersionsList,
                frenchReportTemplateTextCollection,
                SelectedTemplateNameId,
                userSettings.DefaultTemplateTextVersionId,
                FrenchLanguageId);
        }

        /// <summary>
        /// Updates the infobar with a Warning if edit mode active
        /// </summary>
        private void UpdateInfoBar(BackstageCloseMessage message = null)
        {
            // The warning is shown whenever edit mode is on, whether after backstage close or
            // after save or cancel.
            if (isEditMode)
            {
                InfoBar.SetWarning(CommonStrings.EditingModeCannotLeaveMessage);
            }
            else
            {
                InfoBar.ClearInfoBar();
            }
        }

        #endregion Methods
    }
}
