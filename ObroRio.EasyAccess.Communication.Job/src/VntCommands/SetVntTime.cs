using System;

namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Sets the clock of the unit to the time of this computer.
    /// </summary>
    public class SetVntTime : VntCommand
    {
        public SetVntTime() : this(DateTime.Now)
        {
        }

        public SetVntTime(DateTime time) : base("ATD", time.TimeOfDay, time.Date)
        {
        }
    }
}
