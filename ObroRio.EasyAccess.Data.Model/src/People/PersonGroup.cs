/*
 * Entity for a named group of people, with a required name of up to 128 characters, an optional
 * description of up to 500 characters and its member list.
 */
using PropertyNames = ObroRio.EasyAccess.Common.Localization.Model.PersonGroup.PropertyNames;
using ObroRio.EasyAccess.Data.Model.Localization;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.ObjectModel;

namespace ObroRio.EasyAccess.Data.Model.People
{
    public class PersonGroup : EntityBase
    {
        [LocalizedMaxLength(128, PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        public string Name { get; set; }

        [LocalizedMaxLength(500, PropertyNameResourceType = typeof(PropertyNames))]
        public string Description { get; set; }

        public ICollection<Person> Members { get; set; }

        /// <summary>
        /// Members starts as an empty collection, so people can be added to a newly built group
        /// right away.
        /// </summary>
        public PersonGroup()
        {
            Members = new Collection<Person>();
        }
    }
}
