namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
    /// <summary>
    /// Selects which dates a start and end date command carries.
    /// </summary>
    public enum SegmentDataIdentifier
    {
        /// <summary>
        /// Start and end date together.
        /// </summary>
        ValidityPeriod = 0x00
    }
}
