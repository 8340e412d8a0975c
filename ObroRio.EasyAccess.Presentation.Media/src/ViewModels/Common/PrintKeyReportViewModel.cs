/*
 * Dialog view model for choosing the language and text version of key reports before they are
 * printed. The constructor builds both option dictionaries. InitializeData then takes the reports
 * and fills the title, the message and the preselected values from the first report. Close writes
 * the chosen values onto every report and returns the same array in a ModalDialogClosedMessage.
 * Cancel closes without touching the reports. Close relies on InitializeData having run first,
 * because it iterates the array stored there.
 */
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Reporting.Services;
using System.Collections.Generic;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    public class PrintKeyReportViewModel : ViewModelBase
    {
        private readonly ILogger logger;
        /// <summary>
        /// Holds the array passed to InitializeData. Close changes these same report objects, so
        /// the caller's array carries the new settings.
        /// </summary>
        private IKeyReport[] keyReports;
        private int selectedLanguageId;
        private int selectedTextVersionId;

        public PrintKeyReportViewModel(IReportTemplateManager reportTemplateManager, ILogger logger)
        {
            this.logger = logger;
            CancelCommand = new SafeRelayCommand(Cancel, this.logger);
            CloseCommand = new SafeRelayCommand(Close,this.logger);
            // Only German and French are offered. The keys are the data model enum's integer
            // values so they can match a report's Language value, and the display names come from
            // localization.
            Languages = new Dictionary<int, string>
            {
                 { (int)Data.Model.Common.LanguageOption.German, EasyAccess.Common.Localization.Model.Common.LanguageOption.EnumNames.German },
                 { (int)Data.Model.Common.LanguageOption.French, EasyAccess.Common.Localization.Model.Common.LanguageOption.EnumNames.French }
            };
            // Text versions are read from the template manager once, at construction, and are not
            // refreshed afterwards.
            TextVersions = reportTemplateManager.GetIdsAndNamesDictionary();
        }

        public string DialogTitle { get; private set; }

        public string Message { get; private set; }

        public Dictionary<int, string> Languages { get; }

        public int SelectedLanguageId
        {
            get => selectedLanguageId;
            set => Set(ref selectedLanguageId, value);
        }

        public Dictionary<int, string> TextVersions { get; }

        public int SelectedTextVersionId
        {
            get => selectedTextVersionId;
            set => Set(ref selectedTextVersionId, value);
        }

        public ICommand CancelCommand { get; }

        public ICommand CloseCommand { get; }

        /// <summary>
        /// Reports must be non-empty, since reports[0] on an empty array throws
        /// IndexOutOfRangeException. Only the first report decides the title, the message and the
        /// preselected values.
        /// </summary>
        public void InitializeData(IKeyReport[] reports)
        {
            var firstReport= reports[0];
            keyReports = reports;

            // A key receipt template yields the receipt texts and every other template the return
            // texts.
            if (firstReport.ReportTemplateNameId == (int)Data.Model.Reports.ReportTemplateName.SchlusselQuitung)
            {
                DialogTitle = EasyAccess.Common.Localization.Presentation.Common.CommonStrings.KeyReceiptReportHeader;
                Message = EasyAccess.Common.Localization.Presentation.Common.CommonStrings.KeyReceiptReportMessage;
            }
            else
            {
                DialogTitle = EasyAccess.Common.Localization.Presentation.Common.CommonStrings.ReturnKeyReportHeader;
                Message = EasyAccess.Common.Localization.Presentation.Common.CommonStrings.ReturnKeyReportMessage;
            }

            SelectedLanguageId = firstReport.Language;
            SelectedTextVersionId = firstReport.TemplateTextVersionId;
        }

         /// <summary>
         /// Sends the payload-free message, so the reports keep the language and text version they
         /// already had.
         /// </summary>
         private void Cancel()
         {
             MessengerInstance.Send(new ModalDialogClosedMessage());
         }

         private void Close()
         {
            // Every report gets the same selection. For example, if the first report is German and
            // the second French, choosing French leaves both carrying French.
            foreach(var report in keyReports)
            {
                report.Language = this.SelectedLanguageId;
                report.TemplateTextVersionId = this.SelectedTextVersionId;
            }
            MessengerInstance.Send(new ModalDialogClosedMessage<IKeyReport[]>(this.keyReports));
         }
    }
}
