/*
 * Reads and writes User entities, reads an element's import id, and names the elements for
 * unblocked locking plans and their ids.
 */
using ObroRio.EasyAccess.Data.Model.Security;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Users
{
    public interface IUserXmlSerializer : IMainEntityXmlSerializer<User>
    {
        int ReadImportId(XElement userElement);
        XName UnblockedLockingPlansName { get; }
        XName LockingPlanIdName { get; }
    }
}
