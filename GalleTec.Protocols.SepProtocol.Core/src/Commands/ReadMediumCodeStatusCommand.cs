namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Read the status of a medium of a specified medium code.
    /// CALL sends this command to all mediums within its communication range to retrieve all mediums with a specified medium code and their statuses.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x13
    /// Command data: medium code
    /// Response code: 0x13
    /// Response data: result and data, if the medium reacted
    /// </para>
    /// <para>
    /// An empty medium (8.2) does not react to this command.
    /// </para>
    /// </remarks>
    public class ReadMediumCodeStatusCommand : DeviceCommand
    {
        /// <summary>
        /// The setter accepts only medium codes from this lower bound up to _mcMax; anything
        /// outside the range is silently replaced by this minimum instead of throwing.
        /// </summary>
        private const uint _mcMin = 0x00000001;
        private const uint _mcMax = 0x00018A89;
        private const int _mediumCodeIndex = 0;

        /// <summary>
        /// The payload is three bytes because the medium code goes on the wire as a 3-byte
        /// little-endian value.
        /// </summary>
        public ReadMediumCodeStatusCommand() : base(new byte[3])
        {
            Command = (byte)SepCommandCode.ReadMediumCodeStatus;
        }

        public uint MediumCode
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt32(Data, _mediumCodeIndex, 3); }
            // Unlike the other medium-code commands, this setter replaces the whole Data array
            // instead of writing into the existing one.
            set {
                if (value < _mcMin || value > _mcMax) {
                    value = _mcMin;
                }
                Data = global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.GetBytes((int)value, 3, true); }
        }
    }
}
