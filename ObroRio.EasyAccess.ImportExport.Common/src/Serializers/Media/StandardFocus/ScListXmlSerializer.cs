/*
 * Reads the SCListe rows of a media access table into one ScList per medium code, listing the
 * cylinder codes that medium may access. Values are read as text and turned into ints by
 * GetChildInt, where a null result becomes 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media.StandardFocus
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class ScListXmlSerializer : EntityXmlSerializer, IScListXmlSerializer
    {
        private readonly XName xElementName = XName.Get("SCListe", Namespace);

        internal readonly XName XMediumCode = XName.Get("KE_KeyCode", Namespace);

        internal readonly XName XCylinderCode = XName.Get("ZY_ZylCode", Namespace);

        public override XName ElementName
        {
            get { return this.xElementName; }
        }

        public IEnumerable<ScList> ReadMediaAccessProfiles(XElement element)
        {
            // The query is deferred and runs again on each enumeration. Rows whose cylinder code
            // is 0 or less are dropped, and the rest are grouped by medium code in order of first
            // appearance, with duplicate cylinder codes removed. Example: rows (medium 10,
            // cylinder 5), (10, 5), (10, 0) and (11, 7) give {10: [5]} and {11: [7]}. A medium
            // whose rows all have cylinder code 0 produces no ScList.
            return element.Elements(this.xElementName)
                .Select(el => new { el, mediumCode = this.GetChildInt(el, this.XMediumCode) })
                .Select(a => new { a, cylinderCode = this.GetChildInt(a.el, this.XCylinderCode) })
                .Where(a => a.cylinderCode > 0)
                .Select(a => new { a.a.mediumCode, cylinderCode = a.cylinderCode })
                .GroupBy(d => d.mediumCode)
                .Select(mediumGroup => new { mediumGroup, componentCodes = mediumGroup.ToArray().Select(g => g.cylinderCode).Where(cc => cc > 0).Distinct().ToArray() })
                .Where(a => a.componentCodes.Any())
                .Select(a => new ScList { MediumCode = a.mediumGroup.Key, CylinderCodes = a.componentCodes });
        }

        private int GetChildInt(XElement element, XName name)
        {
            // A null from GetNullableInt is mapped to 0, which ReadMediaAccessProfiles then treats
            // as no cylinder.
            string value = this.GetChildElementValue(element, name);
            int? nullable = this.GetNullableInt(value);
            return nullable ?? 0;
        }
    }
}
