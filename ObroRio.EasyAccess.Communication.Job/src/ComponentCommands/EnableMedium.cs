using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Enters a medium into the medium list of the component (24-bit medium code, LSB first).
    /// </summary>
    public class EnableMedium : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.EnableMedium;

        /// <param name="mediumCode">The medium code.</param>
        /// <param name="philosophy">The philosophy of the plan the list belongs to.</param>
        public EnableMedium(int mediumCode, Philosophy philosophy) : base(true)
        {
            Philosophy = philosophy;
            Writer.Write(mediumCode, 24);
        }

        /// <summary>
        /// The philosophy of the plan the list belongs to; every philosophy writes the code alike.
        /// </summary>
        public Philosophy Philosophy { get; }
    }
}
