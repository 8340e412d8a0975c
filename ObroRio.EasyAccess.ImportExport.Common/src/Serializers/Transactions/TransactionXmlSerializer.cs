/*
 * Maps Transaction entities to and from Transaction elements by handing the work to the
 * DeserializeSeaEntity and Serialize extensions together with a rule set. The constructor
 * registers rules for TransactionTypeId and MediumTypeId so that those ids pass through the paired
 * converter methods below, which translate between stored ids and the numbers used in the XML.
 */
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Transactions;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Transactions
{
	public class TransactionXmlSerializer : EntityXmlSerializer, ITransactionXmlSerializer
	{
		private readonly XName xElementName = XName.Get("Transaction", Namespace);
		private readonly XName xCollectionElementName = XName.Get("Transactions", Namespace);
		private readonly XName xDateTime = XName.Get("DateTime", Namespace);
		private readonly XName xResultCode = XName.Get("ResultCode", Namespace);
		private readonly XName xTransactionType = XName.Get("TransactionType", Namespace);
		private readonly XName xMediumType = XName.Get("MediumType", Namespace);
		private readonly XName xMediumCode = XName.Get("MediumCode", Namespace);
		private readonly XName xCylinderCode = XName.Get("CylinderCode", Namespace);
		private readonly XName xPersonName = XName.Get("PersonName", Namespace);
		private readonly XName xRoomName = XName.Get("RoomName", Namespace);
		private readonly XName xRawData = XName.Get("RawData", Namespace);

		private readonly SerializerRules rules;

		public override XName ElementName { get { return xElementName; } }
		public XName CollectionElementName { get { return xCollectionElementName; } }

		public TransactionXmlSerializer()
		{
			rules = new SerializerRules();
			// Each rule is keyed by the property name and pairs the write converter with the read
			// converter.
			rules.AddEnumerationRule(PropertyHelper.GetPropertyName<Transaction, int>(t => t.TransactionTypeId), 
				ConvertTransactionTypeToXml, GetTransactionTypeIdFromXml);
			rules.AddEnumerationRule(PropertyHelper.GetPropertyName<Transaction, int>(t => t.MediumTypeId),
				ConvertKeyTypeIdToXml, GetKeyTypeIdFromXml);
		}

		public Transaction ReadEntity(XElement element)
		{
			return element.DeserializeSeaEntity<Transaction>(rules, false);
		}

		public XElement WriteEntity(Transaction entity)
		{
			return entity.Serialize(xElementName, rules);
		}

		private int GetTransactionTypeIdFromXml(string xmlValue)
		{
			int typeValue;
			// Text that is not an integer skips the switch and returns 0, since TryParse leaves
			// its output at 0; integers outside 0..8 become 1.
			if (!int.TryParse(xmlValue, out typeValue)) return typeValue;
			switch (typeValue)
			{
				case 0: return 1;
				case 1: return 2;
				case 2: return 3;
				case 3: return 4;
				case 4: return 5;
				case 5: return 6;
				case 6: return 7;
				case 7: return 8;
				case 8: return 9;
				default: return 1; // Default value
			}
		}

		private string ConvertTransactionTypeToXml(int transactionTypeId)
		{
			// Inverse of GetTransactionTypeIdFromXml; ids outside 1..9 are written as 0, which
			// reads back as 1.
			switch (transactionTypeId)
			{
				case 1: return "0";
				case 2: return "1";
				case 3: return "2";
				case 4: return "3";
				case 5: return "4";
				case 6: return "5";
				case 7: return "6";
				case 8: return "7";
				case 9: return "8";
				default: return "0"; // Default value
			}
		}

		private int GetKeyTypeIdFromXml(string xmlValue)
		{
			int typeValue;
			if (!int.TryParse(xmlValue, out typeValue)) return typeValue;
			// XML 0, 1 and 2 map to ids 1, 2 and 3, XML 3 maps to id 6, and 4 and 5 keep their
			// value; other integers become 6, and non-integer text returns 0.
			switch (typeValue)
			{
				case 0: return 1;
				case 1: return 2;
				case 2: return 3;
				case 3: return 6;
				case 4: return 4;
				case 5: return 5;
				default: return 6; // Default value
			}
		}

		private string ConvertKeyTypeIdToXml(int keyTypeId)
		{
			// Inverse of GetKeyTypeIdFromXml, e.g. id 6 writes 3 and reads back as 6; unknown ids
			// also write 3, so they come back as 6.
			switch (keyTypeId)
			{
				case 1: return "0";
				case 2: return "1";
				case 3: return "2";
				case 6: return "3";
				case 4: return "4";
				case 5: return "5";
				default: return "3"; // Default value
			}
		}
	}
}
