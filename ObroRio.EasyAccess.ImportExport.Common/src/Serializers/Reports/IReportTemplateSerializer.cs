/*
 * Reads and writes ReportTemplate entities and names the elements for their picture path and
 * template text.
 */
using ObroRio.EasyAccess.Data.Model.Reports;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Reports
{
    public interface IReportTemplateSerializer : IMainEntityXmlSerializer<ReportTemplate>
    {
        XName XPicturePath { get; }
        XName XReportTemplateText { get; }
    }
}
