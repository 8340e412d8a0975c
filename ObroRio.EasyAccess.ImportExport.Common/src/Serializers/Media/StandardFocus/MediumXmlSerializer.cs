/*
 * Narrows the general medium serializer to the medium kinds and key types allowed for these
 * philosophies. Each override checks either its input or the base result against a fixed set of
 * ids and throws a plain Exception when the value falls outside it. Otherwise the base class keeps
 * control of creation and conversion. The one exception is service function 1, which is
 * deserialized here as StandardFocusElectronicMedium using the inherited Rules.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media.StandardFocus
{
	/// <summary>
	/// Marked for the Standard and Focus philosophies only.
	/// </summary>
	[PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class MediumXmlSerializer : Serializers.Media.MediumXmlSerializer
	{
        /// <summary>
        /// Service function ids that CreateElectronicMedium accepts; any other id throws before the
        /// base class sees it.
        /// </summary>
        readonly IList<int> validServiceFunctionIds = new[] { 1, 2, 3 };

        /// <summary>
        /// Key type ids that GetKeyTypeIdFromXml and ReadManufacturedArticle both accept; the order
        /// of the entries does not matter to Contains.
        /// </summary>
        readonly IList<int> validKeyTypeIds = new[] { 6, 1, 2, 3 };

        protected override ElectronicMediumBase CreateElectronicMedium(int serviceFunctionId, XElement xml)
        {
            if (!this.validServiceFunctionIds.Contains(serviceFunctionId))
            {
                throw new System.Exception("Invalid serviceFunctionId value.");
            }

            // Example: id 1 builds a StandardFocusElectronicMedium here, while 2 or 3 go to the
            // base implementation, and 4 has already thrown above.
            return serviceFunctionId == 1
                ? xml.DeserializeSeaEntity<StandardFocusElectronicMedium>(this.Rules) 
                : base.CreateElectronicMedium(serviceFunctionId, xml);
        }

        protected override int GetKeyTypeIdFromXml(string xmlValue)
        {
            // The base conversion runs first, so any error it raises comes before this range
            // check.
            var keyTypeId = base.GetKeyTypeIdFromXml(xmlValue);

            if (!this.validKeyTypeIds.Contains(keyTypeId))
            {
                throw new System.Exception("Medium has set invalid KeyType in ManufacturedArticle.");
            }

            return keyTypeId;
        }

        [System.Obsolete]
        protected override ManufacturedArticle ReadManufacturedArticle(int serviceFunctionId, XElement element)
        {
            var manufacturedArticle = base.ReadManufacturedArticle(serviceFunctionId, element);

            // A missing key type and an unlisted one throw with different messages. The null check
            // must come first, because the Contains check reads .Value.
            if (!manufacturedArticle.KeyTypeId.HasValue)
            {
                throw new System.Exception("Medium has not set KeyType in ManufacturedArticle.");
            }

            if (!this.validKeyTypeIds.Contains(manufacturedArticle.KeyTypeId.Value))
            {
                throw new System.Exception("Medium has set invalid KeyType in ManufacturedArticle.");
            }

            return manufacturedArticle;
        }
	}
}
