namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Sets how many events the unit reads from each medium (0 switches it off).
    /// </summary>
    public class SetVntEventsReading : VntCommand
    {
        public SetVntEventsReading(int eventsCount) : base("AEV", eventsCount)
        {
        }
    }
}
