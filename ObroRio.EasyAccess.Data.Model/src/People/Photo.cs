/*
 * One-to-one photo of a person, holding full-size and thumbnail bytes in image columns. It has its
 * own row-version timestamp.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.People
{
    public class Photo : IEntity<int>, IPhotoEntity
    {
        /// <summary>
        /// Id is both the primary key and the foreign key to PhotoOf, so the photo row shares its
        /// key with the owning Person.
        /// </summary>
        [Key, ForeignKey("PhotoOf")]
        public int Id { get; set; }

        [Timestamp]
        public byte[] Timestamp { get; set; }

        [Column(TypeName = "image")]
        public byte[] Full { get; set; }

        [Column(TypeName = "image")]
        public byte[] Thumbnail { get; set; }

        public Person PhotoOf { get; set; }
    }
}
