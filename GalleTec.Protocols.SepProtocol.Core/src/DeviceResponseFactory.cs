/*
 * Turns a raw reply telegram into a typed response object. CreateResponse splits off the code
 * byte, asks CreateEmptyResponse for an instance of the matching class and fills its Data with the
 * rest. CreateEmptyResponse finds that class by reflection, trying a type named after the code
 * plus "Response" in three namespaces in turn. GetType swallows lookup failures so the next
 * namespace can be tried. An error reply, or a reply of a different type than the caller asked
 * for, ends in an ErrorMessageException.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Peripherie;
using GalleTec.Protocols.Utility;
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams
{
    public class DeviceResponseFactory
    {
        public T CreateResponse<T>(byte[] data) where T : DeviceResponse
        {
            // The first byte carries the response code, and everything after it is payload, so
            // data must hold at least that one byte.
            DeviceCommandResponseCode responseCode = (DeviceCommandResponseCode)new CommandReader(data).ReadByte();
            DeviceResponse response = this.CreateEmptyResponse<T>(responseCode);
            response.Data = new byte[data.Length - 1];
            // Data is filled before the error check so that ErrorMessageException can read the
            // failed command, error code and line fields from it.
            Array.Copy((Array)data, 1, (Array)response.Data, 0, response.Data.Length);
            ErrorMessageResponse errorResponse = response as ErrorMessageResponse;
            if (errorResponse != null)
                throw new ErrorMessageException(errorResponse);
            T typedResponse = response as T;
            if (typedResponse == null)
                throw new ErrorMessageException(string.Format("Expected {0} but got {1}", (object)typeof(T).Name, (object)response.GetType().Name));
            return typedResponse;
        }

        public DeviceResponse CreateEmptyResponse<T>(DeviceCommandResponseCode responseCode) where T : DeviceResponse
        {
            if (responseCode == DeviceCommandResponseCode.ErrorMessage)
                return (DeviceResponse)new ErrorMessageResponse();
            Type t = this.GetType<T>(typeof(DeviceResponse), responseCode);
            if (t == (Type)null)
                t = this.GetType<T>(typeof(PeripherieResponseBase), responseCode);
            if (t == (Type)null)
                t = this.GetType<T>(typeof(EraseLaunchMediumAcknowledge), responseCode);
            if (t == (Type)null)
                t = typeof(DeviceResponse);
            T response = (T)Activator.CreateInstance(t);
            // A plain DeviceResponse, including the fallback for an unmatched code, takes the code
            // as given. A subclass must set its own code in its parameterless constructor, and if
            // that code differs from the received one the reply is rejected.
            if (typeof(T) == typeof(DeviceResponse))
                response.ResponseCode = responseCode;
            else if (response.ResponseCode != responseCode)
                throw new ArgumentOutOfRangeException(string.Format("Unknown command code 0x{0:X2}", (object)(int)responseCode));
            return (DeviceResponse)response;
        }

        private Type GetType<T>(Type baseType, DeviceCommandResponseCode responseCode)
        {
            try
            {
                Type type = typeof(T);
                // These four classes are looked up by the requested type's own name because their
                // names don't follow the code name. For example, ReadFreePassZZFocusProResponse
                // belongs to code ReadFreepassZZ, which would be looked up as
                // ReadFreepassZZResponse.
                if (type.Name == typeof(ReadHolidayListFocusProResponse).Name || type.Name == typeof(ReadHolidayListVisionResponse).Name || (type.Name == typeof(ReadFreePassZZFocusProResponse).Name || type.Name == typeof(ReadFreePassZZVisionResponse).Name))
                    return baseType.Assembly.GetType(baseType.Namespace + "." + type.Name, true);
                // Example: code ReadBatteryState looks for ReadBatteryStateResponse in baseType's
                // namespace.
                return baseType.Assembly.GetType(baseType.Namespace + "." + responseCode.ToString() + "Response", true);
            }
            catch (Exception)
            {
            }
            // Reached when the type is not found, because GetType is told to throw in that case;
            // the caller then moves on to the next namespace.
            return (Type)null;
        }
    }
}
