namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.FocusPro
{
    /// <summary>
    /// Enters a door group (16-bit code and its category) into a FocusPro component.
    /// </summary>
    public class EnableDoorGroup : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.EnableDoorGroup;

        public EnableDoorGroup(int doorGroupCode, DoorGroupCategory category) : base(true)
        {
            Writer.Write(doorGroupCode, 16);
            Writer.Write((int)category, 8);
        }
    }
}
