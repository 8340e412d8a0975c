namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
    /// <summary>
    /// Selects the segment of a FocusPro medium that the following commands work on.
    /// </summary>
    public class ConnectSegment : MediumCommand
    {
        public ConnectSegment(SegmentType segmentType)
        {
            Writer.Write((int)FocusProMediumCommandCode.ConnectSegment, 8);
            Writer.Write((int)segmentType, 8);
        }
    }
}
