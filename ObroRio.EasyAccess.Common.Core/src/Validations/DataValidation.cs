namespace ObroRio.EasyAccess.Common.Core.Validations
{
    /// <summary>
    /// The limits the media formats set: a medium numbers its access profiles 1 to 15, door group
    /// codes run from 1 to 1000 (the codes the component manager offers), so a profile can hold
    /// every door group, and a component has one calendar.
    /// </summary>
    public class DataValidation : IDataValidation
    {
        public int MaximumAccessProfilesPerMedium => 15;

        public int MaximumDoorGroupsPerAccessProfile => this.MaxDoorGroupCode;

        public int MaxDoorGroupCode => 1000;

        public int GetMaximumCalendarsPerComponent(int componentPhilosophy)
        {
            return 1;
        }
    }
}
