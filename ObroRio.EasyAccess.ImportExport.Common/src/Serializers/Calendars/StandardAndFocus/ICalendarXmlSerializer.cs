/*
 * Reads calendars as an array from a locking plan element, and has no single-entity ReadEntity or
 * WriteEntity.
 */
using ObroRio.EasyAccess.Data.Model.Calendars;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Calendars.StandardAndFocus
{
    public interface ICalendarXmlSerializer : IEntityXmlSerializer
    {
        /// <summary>
        /// Reads the calendars.
        /// </summary>
        Calendar[] ReadEntities(XElement lockingPlanelement);
    }
}
