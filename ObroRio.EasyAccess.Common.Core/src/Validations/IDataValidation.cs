/*
 * Exposes fixed limits for access profiles, door groups and door group codes, plus a
 * calendars-per-component limit that depends on philosophy.
 */
namespace ObroRio.EasyAccess.Common.Core.Validations
{
    public interface IDataValidation
    {
        int MaximumAccessProfilesPerMedium { get; }
        int MaximumDoorGroupsPerAccessProfile { get; }
        int MaxDoorGroupCode { get; }
        int GetMaximumCalendarsPerComponent(int componentPhilosophy);
    }
}
