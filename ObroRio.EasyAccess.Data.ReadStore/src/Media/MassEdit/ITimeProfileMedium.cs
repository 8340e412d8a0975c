/*
 * Marks a medium model that carries an optional time profile id.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    public interface ITimeProfileMedium
    {
        int? TimeProfileId { get; set; }
    }
}
