/*
 * Builds key receipt and return reports filled with the current user's default language, text
 * version and print operation. Both public methods gather media and a person and pass them to
 * Create, which returns null for an empty media list and otherwise reads the settings at that
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.Model.Reports;

namespace ObroRio.EasyAccess.Reporting.Services
{
    /// <summary>
    /// Key receipts and return reports with the current user's report defaults (language, text
    /// version, and whether to ask, print at once or never print).
    /// </summary>
    public class PersonReportManager : IPersonReportManager
    {
        private readonly IReportTemplateManager reportTemplateManager;
        private readonly ICurrentUserManager currentUserManager;

        public PersonReportManager(IReportTemplateManager reportTemplateManager, ICurrentUserManager currentUserManager)
        {
            this.reportTemplateManager = reportTemplateManager ?? throw new ArgumentNullException(nameof(reportTemplateManager));
            this.currentUserManager = currentUserManager ?? throw new ArgumentNullException(nameof(currentUserManager));
        }

        public IKeyReport LoadKeyReceiptReport(Medium medium, Person person)
        {
            // A given medium wins over the person's assigned media; with neither, the list is
            // empty and Create returns null.
            var media = medium != null ? new List<Medium> { medium } : person?.AssignedMedia?.ToList() ?? new List<Medium>();
            // Without a person, the medium's own person is taken; it can still be null, and the
            // report then has no person line.
            return this.Create(ReportTemplateName.SchlusselQuitung, person ?? medium?.Person, media);
        }

        public IKeyReport LoadReturnKeyReport(IEnumerable<Medium> media)
        {
            var returned = media?.ToList() ?? new List<Medium>();
            // The media are listed once, so the person search and the report use the same items;
            // the person is the first non-null Person in order, e.g. media held by nobody, then by
            // X, give X.
            return this.Create(ReportTemplateName.MediumRucknahme, returned.Select(m => m.Person).FirstOrDefault(p => p != null), returned);
        }

        private IKeyReport Create(int reportTemplateNameId, Person person, IList<Medium> media)
        {
            if (media.Count == 0)
            {
                return null;
            }

            // Settings are read for each report, so a change to the user's defaults applies to the
            // next one.
            var settings = this.currentUserManager.GetCurrentUserApplicationSettings();
            return new KeyReport(this.reportTemplateManager, reportTemplateNameId, person, media, settings.DefaultTemplatePrintOperationId)
            {
                Language = settings.DefaultTemplateLanguageOptionId,
                TemplateTextVersionId = settings.DefaultTemplateTextVersionId
            };
        }
    }
}
