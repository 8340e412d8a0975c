/*
 * Root of the component job XML. Version defaults to 1 and the command list starts empty. Each
 * command is written as a repeated ComponentCommand element directly under the root, with no
 * wrapping element.
 */
using System;
using System.Xml.Serialization;
namespace ObroRio.OssAccess.Domain.Devices.Entities.Job
{
    [XmlRoot(ElementName = "DoComponentJob", Namespace = "")]
    public class DoComponentJob
        {
            #region Constructors

            public DoComponentJob()
            {
                Version = 1;

                ComponentCommands = new ();
            }
            #endregion
            #region Properties
            [XmlAttribute]
            public int Version { get; set; }

            [XmlElement("ComponentCommand")]
            public ComponentCommands ComponentCommands { get; set; }
            #endregion
        }
}
