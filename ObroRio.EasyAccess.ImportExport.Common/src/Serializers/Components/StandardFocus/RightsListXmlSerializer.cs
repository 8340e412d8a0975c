/*
 * Turns flat RightsList rows, each pairing a medium key code with a cylinder code, into one
 * RightList per cylinder that lists the media allowed on it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components.StandardFocus
{
    /// <summary>
    /// Result shape of ReadComponentAccessProfiles: one cylinder code and its distinct positive
    /// media codes.
    /// </summary>
    public class RightList
    {
        public int CylinderCode { get; set; }
        public int[] MediaCodes { get; set; }

    }
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class RightsListXmlSerializer : EntityXmlSerializer, IRightsListXmlSerializer
    {
        readonly XName xElementName = XName.Get("RightsList", Namespace);
        internal readonly XName XMediumCode = XName.Get("KE_KeyCode", Namespace);
        internal readonly XName XCylinderCode = XName.Get("ZY_ZylCode", Namespace);

        public override XName ElementName
        {
            get { return xElementName; }
        }

        public IEnumerable<RightList> ReadComponentAccessProfiles(XElement element)
        {
            // Drops rows with a cylinder code of 0 or less, removes media codes of 0 or less,
            // collapses duplicates, and skips cylinders left with no media. For example, rows
            // (5,100), (7,100), (5,100), (3,0) and (0,200) give one RightList for cylinder 100
            // with media 5 and 7. The query is deferred, so it runs again on each enumeration.
            return element.Elements(xElementName).Select(el => new { el, MediumCode = GetChildInt(el, XMediumCode) })
                .Select(a => new { a, cylindeCode = GetChildInt(a.el, XCylinderCode) })
                .Where(a => a.cylindeCode > 0)
                .Select(a => new { cylindeCode = a.cylindeCode, mediumCode = a.a.MediumCode })
                .GroupBy(d => d.cylindeCode)
                .Select(componentGroup => new
                {
                    componentGroup = componentGroup,
                    mediaCodes = componentGroup
                                        .ToArray()
                                        .Select(g => g.mediumCode)
                                        .Where(mc => mc > 0)
                                        .Distinct()
                                        .ToArray()
                }
                )
                .Where(a => a.mediaCodes.Any())
                    .Select(a => new RightList { MediaCodes = a.mediaCodes, CylinderCode = a.componentGroup.Key }
                        );
        }

        /// <summary>
        /// A null result from GetNullableInt becomes 0, which the filters in
        /// ReadComponentAccessProfiles then discard.
        /// </summary>
        private int GetChildInt(XElement element, XName name)
        {
            string value = GetChildElementValue(element, name);
            int? result = GetNullableInt(value);
            return result ?? 0;
        }
    }
}
