/*
 * Reads and writes Person entities along with their media and picture. It reads assigned media in
 * two forms, a Navision collection and a plain list, and reads a nullable
 * connected-to-locking-plan flag. It derives a picture name from a person and takes a locking plan
 * id through SetLockingPlan.
 */
using ObroRio.EasyAccess.Data.Model.People;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.People
{
    public interface IPersonXmlSerializer : IMainEntityXmlSerializer<Person>
    {
        /// <summary>
        /// Gets the picture path element.
        /// </summary>
        XName XPicturePath { get; }

        XName XMedia { get; }

        bool? ReadConnectedToLockingPlan(XElement element);

        ICollection<int> ReadNavisionAssignedMedia(XElement element);

        IList<int> ReadAssignedMedia(XElement element);

        string GetPersonPictureName(Person person);

        void SetLockingPlan(int lockingPlanId);
    }
}
