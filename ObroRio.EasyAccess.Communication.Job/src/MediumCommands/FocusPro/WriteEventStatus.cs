namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
    /// <summary>
    /// Configures which events a FocusPro medium collects. The setting byte names what the
    /// command sets: bit 0 the configuration, bit 1 the event counter; the configuration byte
    /// holds bit 0 transactions, bit 1 battery warnings.
    /// </summary>
    public class WriteEventStatus : MediumCommand
    {
        /// <param name="eventCounter">A new event counter, or null to keep the counter.</param>
        /// <param name="collectEvents">Whether the medium collects transactions.</param>
        /// <param name="collectBatteryStatus">Whether the medium collects battery warnings.</param>
        public WriteEventStatus(int? eventCounter, bool collectEvents, bool collectBatteryStatus)
        {
            Writer.Write((int)FocusProMediumCommandCode.WriteEventStatus, 8);
            Writer.Write(eventCounter.HasValue ? 0x03 : 0x01, 8);
            Writer.Write(collectEvents, 1);
            Writer.Write(collectBatteryStatus, 7);
            Writer.Write(eventCounter ?? 0, 16);
        }
    }
}
