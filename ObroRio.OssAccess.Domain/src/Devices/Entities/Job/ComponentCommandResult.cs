using System;
using System.Xml.Serialization;

namespace ObroRio.OssAccess.Domain.Devices.Entities.Job
{
    public class ComponentCommandResult
    {
        #region Constructors

        public ComponentCommandResult()
        {
            // default xml value for data must be empty array, else some components won't 
            // specify any data while writing an xml element
            Data = Array.Empty<byte>();
        }

        /// <summary>
        /// Copies Response and shares the same Data array reference, so changing the bytes of one
        /// result changes the other.
        /// </summary>
        public ComponentCommandResult(
            ComponentCommandResult value)
        {
            Response = value.Response;
            Data = value.Data;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Internal members are not written by XmlSerializer, so these two values never appear in
        /// serialized XML.
        /// </summary>
        internal byte Response { get; set; }

        internal byte[] Data { get; set; }
        #endregion
    }
}
