/*
 * Collects a component job's results in order and returns them as DeviceResponse objects: the last
 * one, the second one, or the first with a given response byte. Each getter returns null when no
 * entry fits. Result stays false until OnSuccess sets it.
 */
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using ObroRio.OssAccess.Domain.Devices.Models;
using System.Linq;
using System.Xml.Serialization;

namespace ObroRio.OssAccess.Domain.Devices.Entities.Job
{
    public sealed class DoComponentJobResponse : IResponse
        {
            #region Constructors

            public DoComponentJobResponse()
            {
                Version = 1;
                ComponentCommandResults = new ComponentCommandResults();
            }

            #endregion

            #region Properties

            public int Version { get; set; }

            public bool Result { get; set; }

            public ComponentCommandResults ComponentCommandResults { get; set; }
            #endregion

            #region Methods

            public DeviceResponse GetLastCommand()
            {
                var compCmd = ComponentCommandResults.LastOrDefault();
                return compCmd == null 
                    ? null 
                    : new DeviceResponse { Response = compCmd.Response, Data = compCmd.Data };
            }

            public DeviceResponse GetSecondCommand()
            {
                // This is index 1 of the list, so with fewer than two results the method returns
                // null.
                var compCmd = ComponentCommandResults.Skip(1).FirstOrDefault();
                return compCmd == null
                    ? null
                    : new DeviceResponse { Response = compCmd.Response, Data = compCmd.Data };
            }

            public DeviceResponse GetCommandData(byte cmd)
            {
                // Searches by the stored Response byte, which Add(PeripheralResponseBase) fills
                // from the command code. If several entries match, the first one is returned.
                var compCmd = ComponentCommandResults.FirstOrDefault(c => c.Response == cmd);
                return compCmd == null
                    ? null
                    : new DeviceResponse { Response = compCmd.Response, Data = compCmd.Data };
            }

            public void Add(DeviceResponse response)
            {
                // The new entry shares the given response's Data array rather than copying it.
                ComponentCommandResults.Add(new ComponentCommandResult
                {
                    Response = response.Response, 
                    Data = response.Data
                });
            }

            public void Add(PeripheralResponseBase response)
            {
                // Only the command code is kept. The initializer runs the parameterless
                // constructor, so Data stays an empty array rather than null.
                ComponentCommandResults.Add(new ComponentCommandResult
                {
                    Response = (byte)response.CommandCode          
                });
            }

            public void OnSuccess()
            {
                Result = true;
            }

            public bool HasSucceeded()
            {
                return Result;
            }

            #endregion
        }
}
