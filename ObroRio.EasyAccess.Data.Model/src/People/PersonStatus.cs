/*
 * Entity for a status a person can hold, such as a named state with an optional description. It
 * links back to every person that has that status.
 */
using PropertyNames = ObroRio.EasyAccess.Common.Localization.Model.PersonStatus.PropertyNames;
using ObroRio.EasyAccess.Data.Model.Localization;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.Model.People
{
    public class PersonStatus : IEntity<int>
    {
        public int Id { get; set; }

        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        public string Name { get; set; }

        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        public string Description { get; set; }

        public ICollection<Person> PeopleWithStatus { get; set; }

        /// <summary>
        /// Returns Name, so list controls that display the object show the status name. This is
        /// null if Name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
