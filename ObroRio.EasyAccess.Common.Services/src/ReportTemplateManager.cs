/*
 * Reads and updates report templates, their logos, their texts and the names of text versions
 * through four repositories, all required by the constructor. Query methods that return lists call
 * ToList, so the caller gets a materialized snapshot rather than a live query. The update methods
 * accept only entities that already exist and pass them to InsertOrUpdate without saving, which
 * leaves committing to the caller. The revert methods pass entities to their repository's
 * RevertChanges. LoadLogoForReportTemplate fills in a missing logo on demand.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports;
using ObroRio.EasyAccess.Data.Model.Reports;

namespace ObroRio.EasyAccess.Common.Services
{
    public class ReportTemplateManager : IReportTemplateManager
    {
        private readonly IReportTemplateTextRepository reportTemplateTextRepository;

        private readonly IReportTemplateTextVersionRepository reportTemplateTextVersionRepository;

        private readonly IReportTemplateNameRepository reportTemplateNameRepository;

        private readonly IReportTemplateRepository reportTemplateRepository;

        public ReportTemplateManager(
            IReportTemplateNameRepository reportTemplateNameRepository,
            IReportTemplateRepository reportTemplateRepository,
            IReportTemplateTextRepository reportTemplateTextRepository,
            IReportTemplateTextVersionRepository reportTemplateTextVersionRepository)
        {
            // Each repository is checked up front, so a missing dependency fails at construction
            // with its parameter name rather than on first use.
            if (reportTemplateNameRepository == null)
            {
                throw new ArgumentNullException("reportTemplateNameRepository");
            }

            if (reportTemplateRepository == null)
            {
                throw new ArgumentNullException("reportTemplateRepository");
            }

            if (reportTemplateTextRepository == null)
            {
                throw new ArgumentNullException("reportTemplateTextRepository");
            }

            if (reportTemplateTextVersionRepository == null)
            {
                throw new ArgumentNullException("reportTemplateTextVersionRepository");
            }

            this.reportTemplateNameRepository = reportTemplateNameRepository;
            this.reportTemplateRepository = reportTemplateRepository;
            this.reportTemplateTextRepository = reportTemplateTextRepository;
            this.reportTemplateTextVersionRepository = reportTemplateTextVersionRepository;
        }

        public IDictionary<int, string> GetReportTemplateIdsAndNames(bool refresh = false)
        {
            return reportTemplateNameRepository.GetIdsAndNamesDictionary();
        }

        public ReportTemplateText GetReportTemplateTextFor(int reportTemplateId, ReportTemplateTextType reportTemplateTextType, int reportTemplateTextVersionId)
        {
            // Narrows the template's texts to the one that matches both the version id and the
            // text type, compared by its int value; returns null when no text matches.
            return reportTemplateTextRepository.GetAllReportTemplateTextForReportTemplate(reportTemplateId)
                    .FirstOrDefault(r => r.TextVersionId == reportTemplateTextVersionId && r.TextType == (int)reportTemplateTextType);
        }

        public List<ReportTemplateText> GetAllReportTemplateTextForReportTemplate(int reportTemplateId)
        {
            return reportTemplateTextRepository.GetAllReportTemplateTextForReportTemplate(reportTemplateId).ToList();
        }

        public ReportTemplate GetReportTemplate(int id)
        {
            // AllIncluding eager-loads Logo so the returned template carries its photo; returns
            // null when no template has this id.
            return reportTemplateRepository.AllIncluding(x => x.Logo).FirstOrDefault(r => r.Id == id);
        }

        public List<ReportTemplate> GetReportTemplates()
        {
            return reportTemplateRepository.AllIncluding(x => x.Logo).ToList();
        }

        public int? GetReportTemplateIdFromNameId(int nameId)
        {
            // Finds the first template that owns any part whose TemplateId equals nameId and
            // returns that template's Id; the ?. operator yields null when no template matches.
            return reportTemplateRepository.All.FirstOrDefault(r => r.Parts.Any(p => p.TemplateId == nameId))?.Id;
        }

        public ReportTemplate GetReportTemplateWithLogo(bool asNoTracking = false)
        {
            var queryable = reportTemplateRepository.AllIncluding(template => template.Logo);

            if (asNoTracking)
            {
                // AsNoTracking returns an entity the Entity Framework context does not track, so
                // edits to it are not picked up by a later SaveChanges on that context.
                queryable = queryable.AsNoTracking();
            }

            return queryable.FirstOrDefault();
        }

        public List<ReportTemplateText> GetReportTemplateTextsForLanguage(int languageOption)
        {
            return reportTemplateTextRepository.GetAllReportTemplateTextForLanguage(languageOption)
                .ToList();
        }

        public List<ReportTemplateText> GetReportTemplateTextsForLanguageAndVersion(int language, int defaultTemplateTextVersionId)
        {
            return reportTemplateTextRepository.GetAllReportTemplateTextForLanguageAndVersion(language, defaultTemplateTextVersionId)
                .ToList();
        }

        public ICollection<ReportTemplateText> GetAllReportTemplateTexts()
        {
            return reportTemplateTextRepository.GetAllReportTemplateTexts().ToList();
        }

        public void UpdateReportTemplate(ReportTemplate entity)
        {
            // New entities are rejected with InvalidOperationException, so InsertOrUpdate below is
            // reached only for templates the repository treats as existing; nothing is saved here.
            if (reportTemplateRepository.IsEntityNew(entity))
            {
                throw new InvalidOperationException("Adding new report template not allowed! Report template can be only created at DB install!");
            }

            reportTemplateRepository.InsertOrUpdate(entity);
        }

        public void UpdateReportTemplateText(ReportTemplateText entity)
        {
            // Same guard for texts: only entities the repository treats as existing reach
            // InsertOrUpdate.
            if (reportTemplateTextRepository.IsEntityNew(entity))
            {
                throw new InvalidOperationException("Adding new report template text not allowed! Report template texts can be only created at DB install!");
            }

            reportTemplateTextRepository.InsertOrUpdate(entity);
        }

        public void RevertReportTemplate(ReportTemplate entity)
        {
            reportTemplateRepository.RevertChanges(entity);
        }

        public void RevertReportTemplateLogo(ReportTemplatePhoto entity)
        {
            // A missing logo is skipped, so callers can pass Logo directly even when it is null;
            // the photo goes through the template repository's RevertChanges.
            if (entity != null)
            {
                reportTemplateRepository.RevertChanges(entity);
            }
        }

        public void RevertReportTemplateText(ReportTemplateText entity)
        {
            reportTemplateTextRepository.RevertChanges(entity);
        }

        public Dictionary<int, string> GetIdsAndNamesDictionary()
        {
            // Each version name from the repository is used as a resource key and replaced by the
            // localized string for the current UI culture; the ids stay as keys, and a name with
            // no resource entry maps to null.
            return reportTemplateTextVersionRepository.GetIdsAndNamesDictionary().Select(x => new KeyValuePair<int, string>(x.Key, global::ObroRio.EasyAccess.Common.Localization.Model.Report.ReportTemplateTextVersion.EnumNames.ResourceManager.GetString(x.Value))).ToDictionary(x => x.Key, x => x.Value);
        }

        public void LoadLogoForReportTemplate(ReportTemplate reportTemplate)
        {
            // Only saved templates (Id above zero) with no logo loaded trigger a photo lookup; all
            // others are left unchanged.
            if (reportTemplate.Id > 0 && reportTemplate.Logo == null)
            {
                var reportTemplatePhoto = reportTemplateRepository.GetPhoto(reportTemplate.Id);

                // If no photo is found, Logo stays null.
                if (reportTemplate.Logo == null && reportTemplatePhoto != null)
                {
                    reportTemplate.Logo = reportTemplatePhoto;
                }
            }
        }
    }
}
