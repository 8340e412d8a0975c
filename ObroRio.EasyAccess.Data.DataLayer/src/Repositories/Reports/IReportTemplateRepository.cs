/*
 * Declares report template data access: a queryable of all templates, optionally with selected
 * related properties, a new-entity check, and photo lookup by template id.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Reports;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports
{
    public interface IReportTemplateRepository : IRepository<ReportTemplate, int>
    {
        IQueryable<ReportTemplate> All { get; }

        IQueryable<ReportTemplate> AllIncluding(
            params Expression<Func<ReportTemplate, object>>[] includeProperties);

        bool IsEntityNew(ReportTemplate entity);

        ReportTemplatePhoto GetPhoto(int reportTemplateId);
    }
}
