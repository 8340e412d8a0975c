// Plain stand-in for the report renderer (the layouts in ReportDefinition are drawn by a reporting
// engine no registry serves): the report is written as a text file with the template's title,
// content and signature texts in the chosen language and version, the person and the media.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.Model.Reports;

namespace ObroRio.EasyAccess.Reporting.Services
{
    /// <summary>
    /// Holds the person, media and print operation fixed at construction; Language and
    /// TemplateTextVersionId stay settable and are read only inside CreateReport, so values changed
    /// after construction decide which texts are printed.
    /// </summary>
    public class KeyReport : IKeyReport
    {
        private readonly IReportTemplateManager reportTemplateManager;
        private readonly Person person;
        private readonly IList<Medium> media;
        private readonly int printOperationId;

        public KeyReport(IReportTemplateManager reportTemplateManager, int reportTemplateNameId, Person person, IList<Medium> media, int printOperationId)
        {
            this.reportTemplateManager = reportTemplateManager;
            this.ReportTemplateNameId = reportTemplateNameId;
            this.person = person;
            this.media = media;
            this.printOperationId = printOperationId;
        }

        /// <summary>
        /// Only AskBeforePrint asks the user; any other operation id gives false, so the report is
        /// written with the current language and version.
        /// </summary>
        public bool ShouldAskUser => this.printOperationId == PrintOperation.AskBeforePrint;

        public int ReportTemplateNameId { get; }

        public int Language { get; set; }

        public int TemplateTextVersionId { get; set; }

        public string CreateReport()
        {
            // NeverPrint returns null before reading any texts or writing a file; every other
            // operation, AskBeforePrint included, goes on to write the file.
            if (this.printOperationId == PrintOperation.NeverPrint)
            {
                return null;
            }

            // All texts of the language and version are fetched and then narrowed to this
            // template; when several share a text type the first one is used, and a missing type
            // yields null, which AppendLine writes as an empty line.
            var texts = this.reportTemplateManager.GetReportTemplateTextsForLanguageAndVersion(this.Language, this.TemplateTextVersionId)
                .Where(t => t.TemplateId == this.ReportTemplateNameId)
                .ToList();
            Func<ReportTemplateTextType, string> text = type => texts.FirstOrDefault(t => t.TextType == (int)type)?.Value;

            var report = new StringBuilder();
            report.AppendLine(text(ReportTemplateTextType.Title)).AppendLine();
            report.AppendLine(text(ReportTemplateTextType.Content)).AppendLine();
            if (this.person != null)
            {
                // Trim only removes the spaces at the ends, e.g. a person without first name gives
                // "LastName PersonalId" instead of a leading space.
                report.AppendLine($"{this.person.FirstName} {this.person.LastName} {this.person.PersonalId}".Trim());
            }

            foreach (var medium in this.media)
            {
                // A medium without designation still gets its tab-separated columns, with code and
                // name left empty.
                report.AppendLine($"{medium.Designation?.Code}\t{medium.Designation?.Name}\t{medium.Description}");
            }

            report.AppendLine().AppendLine(DateTime.Now.ToString("d"));
            report.AppendLine(text(ReportTemplateTextType.Signature));

            // Any template other than MediumRucknahme is named KeyReceipt; a return written at
            // 14:05:09 becomes KeyReturn_<date>_14-05-09.txt in the user's temp folder.
            var name = this.ReportTemplateNameId == ReportTemplateName.MediumRucknahme ? "KeyReturn" : "KeyReceipt";
            var fileName = Path.Combine(Path.GetTempPath(), $"{name}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.txt");
            File.WriteAllText(fileName, report.ToString(), Encoding.UTF8);
            return fileName;
        }
    }
}
