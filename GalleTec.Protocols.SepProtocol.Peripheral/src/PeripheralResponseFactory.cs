/*
 * Turns a raw peripheral telegram into a typed response object. CreateResponse takes the first
 * byte as the command code, asks CreateEmptyResponse for a new instance of the class mapped to
 * that code, stores the whole array in Data and then lets the instance parse the rest through the
 * same CommandReader, which is already past the code byte. The generic CreateResponse<T> wraps
 * this for callers that expect one reply type: a device error reply, or a reply of any other type,
 * ends in ErrorMessageException instead of a return value. Codes without a case end in
 * ArgumentOutOfRangeException.
 */
using System;

using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams
{
    /// <summary>
    /// Holds no fields, and every call builds a fresh response object, so one instance can serve
    /// any number of calls.
    /// </summary>
    public class PeripheralResponseFactory
    {
        /// <summary>
        /// Parses one complete telegram whose first byte is the command code and returns the
        /// matching response with its payload loaded; exceptions from CommandReader or from a
        /// payload loader are not caught here.
        /// </summary>
        public PeripheralResponseBase CreateResponse(byte[] data)
        {
            var reader = new CommandReader(data);
            // The byte is cast without a range check, so a value with no named CommandCode still
            // gets this far and is rejected by the default case of CreateEmptyResponse.
            var commandCode = (CommandCode)reader.ReadByte();

            var response = this.CreateEmptyResponse(commandCode);
            // Data is set before LoadPayload so that a loader can replace it; ReadBlockResponse
            // does so, and keeps only the bytes it read instead of the full telegram with its code
            // byte.
            response.Data = data;
            // The reader is shared and not rewound, so each LoadPayload begins at the second byte
            // of data.
            response.LoadPayload(reader);

            return response;
        }

        /// <summary>
        /// For callers that know which reply the sent command should produce, for example
        /// CreateResponse&lt;ReadFixDataResponse&gt;(bytes).
        /// </summary>
        public T CreateResponse<T>(byte[] data) where T : PeripheralResponseBase
        {
            var response = this.CreateResponse(data);

            // This is checked before the type test, so an error reply always throws with the
            // parsed ErrorMessageResponse attached, even when T is ErrorMessageResponse itself.
            if (response is ErrorMessageResponse error)
            {
                throw new ErrorMessageException(error);
            }

            // Any other mismatch throws. For example, a ReadBlockResponse arriving when T is
            // ReadFixDataResponse gives the message "Expected ReadFixDataResponse but got
            // ReadBlockResponse".
            if (!(response is T convertedResponse))
            {
                throw new ErrorMessageException(
                    $"Expected {typeof(T).Name} but got {response.GetType().Name}");
            }

            return convertedResponse;
        }

        /// <summary>
        /// Maps one command code to a new, unloaded instance of its response class, so callers
        /// never share instances. Supporting a new reply needs a case here and a class whose
        /// constructor passes that same code to its base.
        /// </summary>
        public PeripheralResponseBase CreateEmptyResponse(CommandCode responseCode)
        {
            switch (responseCode)
            {
                case CommandCode.ReadIdentification:
                    return new ReadIdentificationResponse();
                case CommandCode.SearchMedium:
                    return new SearchMediumResponse();
                case CommandCode.DisconnectMedium:
                    return new DisconnectMediumResponse();
                case CommandCode.SearchComponent:
                    return new SearchComponentResponse();
                case CommandCode.DisconnectComponent:
                    return new DisconnectComponentResponse();
                case CommandCode.ReadSerialNumber:
                    return new ReadSerialNumberResponse();
                case CommandCode.WriteSerialNumber:
                    return new WriteSerialNumberResponse();
                case CommandCode.ConnectSegment:
                    return new ConnectSegmentResponse();
                case CommandCode.ReadBlock:
                    return new ReadBlockResponse();
                case CommandCode.WriteBlock:
                    return new WriteBlockResponse();
                case CommandCode.ReadFixData:
                    return new ReadFixDataResponse();
                case CommandCode.ReadMediumStatus:
                    return new ReadMediumStatusResponse();
                case CommandCode.WriteMediumStatus:
                    return new WriteMediumStatusResponse();
                case CommandCode.ReadSegmentStatus:
                    return new ReadSegmentStatusResponse();
                case CommandCode.WriteSegmentStatus:
                    return new WriteSegmentStatusResponse();
                case CommandCode.ReadStartEndDate:
                    return new ReadStartEndDateResponse();
                case CommandCode.WriteStartEndDate:
                    return new WriteStartEndDateResponse();
                case CommandCode.ReadMutationNumber:
                    return new ReadMutationNumberResponse();
                case CommandCode.WriteMutationNumber:
                    return new WriteMutationNumberResponse();
                case CommandCode.ReadValidation:
                    return new ReadValidationResponse();
                case CommandCode.WriteValidation:
                    return new WriteValidationResponse();
                case CommandCode.ReadEventStatus:
                    return new ReadEventStatusResponse();
                case CommandCode.WriteEventStatus:
                    return new WriteEventStatusResponse();
                case CommandCode.ReadMutationSegmentInfo:
                    return new ReadMutationSegmentInfoResponse();
                case CommandCode.WriteMutationSegmentInfo:
                    return new WriteMutationSegmentInfoResponse();

                case CommandCode.ReadLaunchSegmentInfo:
                    return new ReadLaunchSegmentInfoResponse();
                case CommandCode.WriteLaunchSegmentInfo:
                    return new WriteLaunchSegmentInfoResponse();
                case CommandCode.ReadTxpType:
                    return new ReadTxpTypeResponse();
                case CommandCode.ReadSegmentLength:
                    return new ReadSegmentLengthResponse();
                case CommandCode.ReadTimeZone:
                    return new ReadTimeZoneResponse();
                case CommandCode.WriteTimeZone:
                    return new WriteTimeZoneResponse();

                case CommandCode.WriteCommunicationStatus:
                    return new WriteCommunicationStatusResponse();
                case CommandCode.ReadCommunicationStatus:
                    return new ReadCommunicationStatusResponse();
                case CommandCode.WriteTimeZoneStatus:
                    return new WriteTimeZoneStatusResponse();
                case CommandCode.ReadTimeZoneStatus:
                    return new ReadTimeZoneStatusResponse();
                case CommandCode.WriteLastTalPage:
                    return new WriteLastTalPageResponse();
                case CommandCode.ReadLastTalPage:
                    return new ReadLastTalPageResponse();

                case CommandCode.EnableSc:
                    return new EnableScResponse();
                case CommandCode.DisableSc:
                    return new DisableScResponse();
                case CommandCode.EraseScList:
                    return new EraseScListResponse();
                case CommandCode.ReadScList:
                    return new ReadScListResponse();
                case CommandCode.SelectMedium:
                    return new SelectMediumResponse();

                case CommandCode.ReadVisionMutationNumber:
                    return new ReadVisionMutationNumberResponse();
                case CommandCode.WriteVisionMutationNumber:
                    return new WriteVisionMutationNumberResponse();

                case CommandCode.WriteMediumStatus2:
                    return new WriteMediumStatus2Response();
                case CommandCode.ReadMediumStatus2:
                    return new ReadMediumStatus2Response();

                case CommandCode.UpdateSoftware:
                    return new UpdateSoftwareResponse();
                case CommandCode.UpdateFrame:
                    return new UpdateFrameResponse();

                // Device error replies have their own code; CreateResponse<T> recognizes the
                // resulting type and turns it into an exception.
                case CommandCode.ErrorMessage:
                    return new ErrorMessageResponse();

                case CommandCode.ReadLegicInfo:
                    return new ReadLegicInfoResponse();
                case CommandCode.ReadBleMac:
                    return new ReadBleMacResponse();
                case CommandCode.ReadBootloaderInfo:
                    return new ReadBootloaderInfoResponse();
                case CommandCode.UpdateFlashErase:
                    return new UpdateFlashEraseResponse();

                case CommandCode.GetBatteryState:
                    return new GetBatteryStateResponse();
                case CommandCode.GetCertificatePassword:
                    return new GetCertificatePasswordResponse();
                case CommandCode.ReadBleRssi:
                    return new ReadBleRssiResponse();
                case CommandCode.ReadFatalHistory:
                    return new ReadFatalHistoryResponse();

                case CommandCode.SearchDesStartupMedium:
                    return new SearchDesStartupMediumResponse();
                case CommandCode.SearchOssStartupMedium:
                    return new SearchOssStartupMediumResponse();
                case CommandCode.SearchOssComponent:
                    return new SearchOssComponentResponse();

                case CommandCode.GetServiceFlags:
                    return new GetServiceFlagsResponse();
                case CommandCode.SetServiceFlags:
                    return new SetServiceFlagsResponse();
                case CommandCode.GetLaunchStamp:
                    return new GetLaunchStampResponse();
                case CommandCode.DeleteLaunchStamp:
                    return new DeleteLaunchStampResponse();
                case CommandCode.WriteSeaSegment:
                    return new WriteSeaSegmentResponse();
                case CommandCode.ReadStackUsage:
                    return new ReadStackUsageResponse();
                // Reached for any code without a case, including undefined byte values; the X2
                // format shows a code byte of 200 as 0xC8 in the text.
                default:
                    throw new ArgumentOutOfRangeException($"Unknown command code 0x{(byte)responseCode:X2}");
            }
        }
    }
}
