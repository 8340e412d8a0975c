/*
 * Abstract time profile for components. It adds nothing to TimeProfile beyond implementing
 * IComponentTimeProfile.
 */
namespace ObroRio.EasyAccess.Data.Model.TimeProfiles
{
    public abstract class ComponentTimeProfile : TimeProfile, IComponentTimeProfile
    {
    }
}
