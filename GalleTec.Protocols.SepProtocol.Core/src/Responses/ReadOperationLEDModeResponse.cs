/*
 * Casts the single payload byte to an operation LED mode.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadOperationLEDModeResponse : DeviceResponse {
        private const int _operationLEDModeIndex = 0;

        public OperationLEDMode State {
            get { return (OperationLEDMode) Data[_operationLEDModeIndex]; }
        }

        public ReadOperationLEDModeResponse() : base(DeviceCommandResponseCode.ReadOperationLEDMode, new byte[_operationLEDModeIndex + 1]) {
        }
    }
}
