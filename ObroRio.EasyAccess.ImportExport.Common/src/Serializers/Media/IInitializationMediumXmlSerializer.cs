/*
 * Extends IUpdateEntityXmlSerializer for InitializationMedium. It adds UpdateMedium, which takes a
 * media list and an element and returns one medium, and a WriteEntity method.
 */
using ObroRio.EasyAccess.Data.Model.Media;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media
{
    public interface IInitializationMediumXmlSerializer : IUpdateEntityXmlSerializer<InitializationMedium>
    {
        InitializationMedium UpdateMedium(List<InitializationMedium> media, XElement element);
        XElement WriteEntity(InitializationMedium entity);
    }
}
