/*
 * An empty marker interface that declares no members and extends none.
 */
namespace ObroRio.EasyAccess.Data.Model.TimeProfiles
{
    public interface IComponentTimeProfile
    {
    }
}
