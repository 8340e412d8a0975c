/*
 * Declares queries over report template texts, either unfiltered or filtered by template, by
 * language, or by both language and version, plus a check whether a text entity is new.
 */
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Reports;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports
{
    public interface IReportTemplateTextRepository : IRepository<ReportTemplateText, int>
    {
        IQueryable<ReportTemplateText> GetAllReportTemplateTextForReportTemplate(int id);
        IQueryable<ReportTemplateText> GetAllReportTemplateTexts();
        IQueryable<ReportTemplateText> GetAllReportTemplateTextForLanguage(int id);
        IQueryable<ReportTemplateText> GetAllReportTemplateTextForLanguageAndVersion(int languageId, int versionId);

        bool IsEntityNew(ReportTemplateText entity);
    }
}
