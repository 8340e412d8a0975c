/*
 * Marks a medium model that carries a person's first name, last name and group.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.Models
{
    public interface IPersonalized
    {
        string PersonFirstName { get; set; }
        string PersonLastName { get; set; }
        string PersonGroup { get; set; }
    }
}
