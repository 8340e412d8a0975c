namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Reads identification information about a <see cref="Data.Model.Components.ElectronicComponent"/>.
    /// </summary>
	public class ReadIdentification : ComponentCommand
	{
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.ReadIdentification;

		/// <summary>
		/// Constructor for the <see cref="ReadIdentification" /> class.
		/// </summary>
		public ReadIdentification() : base(true)
		{
		}
	}
}
