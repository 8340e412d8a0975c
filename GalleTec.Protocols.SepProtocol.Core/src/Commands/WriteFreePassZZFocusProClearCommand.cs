namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// ZZ screen program 'Freepass' - clear (with 32PBPs)
    /// The command clears the control program of the freepass.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x90
    /// Command data: function code, data
    /// Response code: 0x90
    /// Response data: function code, data, result (of ZZ- screen program)
    /// </para>
    /// </remarks>
    public class WriteFreePassZZFocusProClearCommand : DeviceCommand
    {
        private const int SubFuncOffset = 0;
        private const int SelectOffset = 1;

        public WriteFreePassZZFocusProClearCommand()
            : base(DeviceCommandResponseCode.WriteFreepassZZ, new byte[2])
        {
            // Sub-function 0x02 selects clear, and the select byte stays 0.
            Data[SubFuncOffset] = 0x02; // clear
            Data[SelectOffset] = 0x00;
        }
    }
}
