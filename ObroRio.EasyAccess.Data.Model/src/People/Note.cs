/*
 * Entity for a note attached to a person. It has a required label of up to 64 characters, optional
 * text of up to 256 characters and a required owning Person. Its validation attributes take their
 * property display names from the Note localization resource type.
 */
using PropertyNames = ObroRio.EasyAccess.Common.Localization.Model.Note.PropertyNames;
using ObroRio.EasyAccess.Data.Model.Localization;

namespace ObroRio.EasyAccess.Data.Model.People
{
    public class Note : IEntity<int>
    {
        public int Id { get; set; }

        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        public string Label { get; set; }

        [LocalizedMaxLength(256, PropertyNameResourceType = typeof(PropertyNames))]
        public string Text { get; set; }

        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        public Person NoteOwner { get; set; }
    }
}
