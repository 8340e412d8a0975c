/*
 * Edits one report template's title, free text and signature text for a selected text version in a
 * fixed language. Three lookup properties search the shared ReportTemplateText list by version,
 * language, template id and text type, and each returns the first match or null. The constructor
 * wraps each result in a RichTextComponentViewModel. Changing SelectedTextVersionId or TemplateId
 * reruns the lookups and assigns the results to those same three components, so bindings to the
 * components stay valid while their texts are swapped.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Data.Model.Reports;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class TemplateContentViewModel : ViewModelBase
    {

        private readonly Dictionary<int, string> textVersionsList;
        /// <summary>
        /// Readonly, so every lookup uses the same language for the life of this instance; only the
        /// version and the template id can change.
        /// </summary>
        private readonly int languageId;
        private readonly RichTextComponentViewModel titleComponent;
        private readonly RichTextComponentViewModel contentComponent;
        private readonly RichTextComponentViewModel signatureComponent;
        private List<ReportTemplateText> reportTemplateText;
        private int templateId;
        private int selectedTextVersionId;

        public TemplateContentViewModel(Dictionary<int, string> textVersionsList, List<ReportTemplateText> reportTemplateText, 
                                        int selectedTemplateNameId, int defaultVersionId, int languageId)
        {
            // The list is held by reference, so items the caller adds or removes later are seen by
            // the next lookup; a null list makes the first lookup in this constructor throw.
            this.textVersionsList = textVersionsList;
            this.reportTemplateText = reportTemplateText;
            templateId = selectedTemplateNameId;
            selectedTextVersionId = defaultVersionId;
            this.languageId = languageId;

            // The fields above must be set first because each lookup reads the version, language
            // and template id; when no text matches, the component receives null.
            titleComponent = new RichTextComponentViewModel(SelectedTitleTemplateText, BackstageStrings.TitleText);
            contentComponent = new RichTextComponentViewModel(SelectedContentTemplateText, BackstageStrings.FreeText);
            signatureComponent = new RichTextComponentViewModel(SelectedSignatureTemplateText, BackstageStrings.SignatureText);
        }

        public ReportTemplateText SelectedSignatureTemplateText
        {
            get
            {
                // If several entries match, the earliest in the list wins; for example, two
                // signature rows for version 2, language 1 and template 5 resolve to whichever
                // comes first. The enum is compared through its int value.
                return ReportTemplateText.FirstOrDefault(x => x.TextVersionId == SelectedTextVersionId
                                                              && x.LanguageOptionId == languageId
                                                              && x.TemplateId == TemplateId
                                                              && x.TextType == (int)ReportTemplateTextType.Signature);
            }
        }

        public ReportTemplateText SelectedContentTemplateText
        {
            get
            {
                return ReportTemplateText.FirstOrDefault(x => x.TextVersionId == SelectedTextVersionId
                                                              && x.LanguageOptionId == languageId
                                                              && x.TemplateId == TemplateId
                                                              && x.TextType == (int)ReportTemplateTextType.Content);
            }
        }

        public ReportTemplateText SelectedTitleTemplateText
        {
            get
            {
                // Reads the field directly, while the other two lookups use the property; both
                // give the same value.
                return ReportTemplateText.FirstOrDefault(x => x.TextVersionId == this.selectedTextVersionId
                                                              && x.LanguageOptionId == languageId
                                                              && x.TemplateId == TemplateId
                                                              && x.TextType == (int)ReportTemplateTextType.Title);
            }
        }

        public Dictionary<int, string> TextVersionsList => textVersionsList;

        public RichTextComponentViewModel TitleComponent => titleComponent;

        public RichTextComponentViewModel ContentComponent => contentComponent;

        public RichTextComponentViewModel SignatureComponent => signatureComponent;

        public int SelectedTextVersionId
        {
            get { return selectedTextVersionId; }
            set
            {
                // There is no equality check, so setting the current value again still raises the
                // change and reassigns all three components; the notification is raised before the
                // components are updated.
                selectedTextVersionId = value;
                RaisePropertyChanged(() => SelectedTextVersionId);
                UpdateTemplates();
            }
        }

        private void UpdateTemplates()
        {
            TitleComponent.ReportTemplateText = SelectedTitleTemplateText;
            ContentComponent.ReportTemplateText = SelectedContentTemplateText;
            SignatureComponent.ReportTemplateText = SelectedSignatureTemplateText;
        }

        public List<ReportTemplateText> ReportTemplateText => reportTemplateText;

        public int TemplateId
        {
            get { return templateId; }
            set
            {
                templateId = value;
                RaisePropertyChanged(() => TemplateId);
                UpdateTemplates();
            }
        }
    }
}
