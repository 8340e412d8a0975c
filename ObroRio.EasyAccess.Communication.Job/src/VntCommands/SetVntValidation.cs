namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Sets the number of days a validation by the unit lasts (0 switches it off).
    /// </summary>
    public class SetVntValidation : VntCommand
    {
        public SetVntValidation(int validationDays) : base("AVA", validationDays)
        {
        }
    }
}
