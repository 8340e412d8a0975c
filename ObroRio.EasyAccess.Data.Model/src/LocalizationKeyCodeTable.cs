/*
 * Abstract base for lookup tables whose int Id is set by code rather than generated by the
 * database. Each row carries a required localization key code of at most 128 characters, and
 * subclasses such as Role and TransactionType publish their fixed Ids as constants.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model
{
    public abstract class LocalizationKeyCodeTable : IEntity<int>
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        [MaxLength(128)]
        [Required]
        public string LocKeyCode { get; set; }
    }
}
