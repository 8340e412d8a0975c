/*
 * Loads and saves report layouts as XML strings, keyed by a report name id.
 */
using ObroRio.EasyAccess.Data.Model.Reports;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports
{
    public interface IReportDefinitionRepository : IRepository<ReportDefinition, int>
    {
        string LoadReportDefiniton(int reportNameId);
        void SaveReportDefinition(int reportNameId, string layoutXml);
    }
}
