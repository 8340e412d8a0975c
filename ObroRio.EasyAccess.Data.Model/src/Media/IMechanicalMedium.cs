/*
 * Adds a settable int MechanicalMediaId to the IMedium contract.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
    public interface IMechanicalMedium : IMedium
    {
        int MechanicalMediaId { get; set; }
    }
}
