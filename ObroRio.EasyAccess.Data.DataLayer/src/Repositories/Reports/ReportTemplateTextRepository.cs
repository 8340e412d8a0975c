/*
 * Exposes filtered queries over report template texts: by template, by language, or by language
 * together with text version. The queries are deferred and only run when the caller enumerates
 * them.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Reports;
using Utility.Logging;
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports
{
    public class ReportTemplateTextRepository : Repository<ReportTemplateText, int>, IReportTemplateTextRepository
    {
        public ReportTemplateTextRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        public IQueryable<ReportTemplateText> GetAllReportTemplateTextForReportTemplate(int id)
        {
            return All.Where(r => r.TemplateId == id);
        }

        public IQueryable<ReportTemplateText> GetAllReportTemplateTexts()
        {
            return All;
        }

        public IQueryable<ReportTemplateText> GetAllReportTemplateTextForLanguage(int id)
        {
            return All.Where(r => r.LanguageOptionId == id);
        }

        /// <summary>
        /// A text counts as new only while its Id is still 0, the default before the store assigns
        /// a key.
        /// </summary>
        public bool IsEntityNew(ReportTemplateText entity)
        {
            return entity.Id.Equals(0);
        }

        public IQueryable<ReportTemplateText> GetAllReportTemplateTextForLanguageAndVersion(int languageId, int versionId)
        {
            return All.Where(r => r.LanguageOptionId == languageId && r.TextVersionId == versionId);
        }
    }
}
