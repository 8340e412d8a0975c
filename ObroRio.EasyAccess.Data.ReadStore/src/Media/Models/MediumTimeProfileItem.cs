/*
 * Id and name of one medium time profile, as listed per plan.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.Models
{
    public class MediumTimeProfileItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
