using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.Reporting.Services
{
    /// <summary>
    /// Builds the reports that go with handing media out to a person and taking them back.
    /// </summary>
    public interface IPersonReportManager
    {
        /// <summary>
        /// The key receipt for one medium, or for all media of the person when medium is null; null
        /// when there is no medium to list.
        /// </summary>
        IKeyReport LoadKeyReceiptReport(Medium medium, Person person);

        /// <summary>The return report for the given media; null when there are none.</summary>
        IKeyReport LoadReturnKeyReport(IEnumerable<Medium> media);
    }
}
