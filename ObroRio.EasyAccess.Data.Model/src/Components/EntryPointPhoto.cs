/*
 * Photo of one entry point: Id is both the primary key and the foreign key to EntryPoint, so each
 * entry point has at most one photo, and Timestamp acts as the concurrency token.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class EntryPointPhoto : IPhotoEntity
    {
        [Key]
        [ForeignKey("PhotoOf")]
        public int Id { get; set; }

        [Timestamp]
        public byte[] Timestamp { get; set; }

        [Column(TypeName = "image")]
        public byte[] Full { get; set; }

        [Column(TypeName = "image")]
        public byte[] Thumbnail { get; set; }

        public EntryPoint PhotoOf { get; set; }
    }
}
