using System;
using System.Xml;
using System.Xml.Serialization;

namespace ObroRio.OssAccess.Domain.Devices.Entities.Job
{
    /// <summary>
    /// One command byte plus its payload, written as an XML attribute and base64 element text.
    /// </summary>
    public class ComponentCommand
    {
        #region Constructors

        public ComponentCommand()
        {
            // default xml value for data must be empty array, else some components won't 
            // specify any data while writing an xml element
            Data = Array.Empty<byte>();
        }

        #endregion

        #region Properties
        [XmlAttribute]
        public byte Command { get; set; }

        [XmlText(DataType = "base64Binary")]
        public byte[] Data { get; set; }
        #endregion
    }
}
