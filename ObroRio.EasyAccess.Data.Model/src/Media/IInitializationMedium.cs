/*
 * Three int members, with no base interface, that describe an initialization medium.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
    public interface IInitializationMedium
    {
        int NumberSc { get; set; }
        int FirstSc { get; set; }
        int NumberOfInitialized { get; set; }
    }

}
