/*
 * Exposes one report template text to a rich text editor: RichText reads and writes the Value of
 * the wrapped ReportTemplateText, and Caption is a fixed label set at construction.
 */
using ObroRio.EasyAccess.Data.Model.Reports;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class RichTextComponentViewModel : ViewModelBase
    {
        private readonly string caption;
        private ReportTemplateText reportTemplateText;

        /// <summary>
        /// Both setters raise change notifications for RichText and ReportTemplateText, because
        /// each changes what the other reports. The getter needs ReportTemplateText to be non-null.
        /// </summary>
        public string RichText
        {
            get { return this.reportTemplateText.Value; }
            set
            {
                this.reportTemplateText.Value = value;
                this.RaisePropertyChanged(() => this.ReportTemplateText);
                this.RaisePropertyChanged(() => this.RichText);
            }
        }

        public string Caption => this.caption;

        public ReportTemplateText ReportTemplateText
        {
            get { return this.reportTemplateText; }
            set
            {
                this.reportTemplateText = value;
                this.RaisePropertyChanged(() => this.ReportTemplateText);
                this.RaisePropertyChanged(() => this.RichText);
            }
        }

        public RichTextComponentViewModel(ReportTemplateText reportTemplateText, string caption)
        {
            this.reportTemplateText = reportTemplateText;
            this.caption = caption;
        }
    }
}
