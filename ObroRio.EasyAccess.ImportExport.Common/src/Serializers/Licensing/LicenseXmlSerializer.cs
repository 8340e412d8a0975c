/*
 * Maps a License to a flat License element with one child per property and back again. Reading and
 * writing use the same six children in the same order, so the two methods have to change together.
 */
using ObroRio.EasyAccess.Data.Model.Licensing;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Licensing
{
	public class LicenseXmlSerializer : EntityXmlSerializer, ILicensingXmlSerializer, IMainEntityXmlSerializer<License>, IEntityXmlSerializer
	{
		private readonly XName xElementName = XName.Get("License", "http://www.sea.ch/EasyAccess");

		private readonly XName xId = XName.Get("Id", "http://www.sea.ch/EasyAccess");

		private readonly XName xLicenseKey = XName.Get("LicenseKey", "http://www.sea.ch/EasyAccess");

		private readonly XName xClientId = XName.Get("ClientId", "http://www.sea.ch/EasyAccess");

		private readonly XName xClientName = XName.Get("ClientName", "http://www.sea.ch/EasyAccess");

		private readonly XName xMacAddress = XName.Get("MacAddress", "http://www.sea.ch/EasyAccess");

		private readonly XName xIsMultiUser = XName.Get("IsMultiUser", "http://www.sea.ch/EasyAccess");

		public override XName ElementName => this.xElementName;

		public License ReadEntity(XElement element)
		{
			// Id, ClientId and IsMultiUser use explicit XElement casts, which throw when the child
			// is missing or its text does not parse. ClientName and MacAddress cast to string,
			// which gives null when the child is absent. LicenseKey goes through the base helper
			// with 250 as its size argument.
			License license = new License
			{
				Id = (int)element.Element(this.xId),
				LicenseKey = base.GetChildElementValue(element, this.xLicenseKey, 250)
			};
			license.ClientId = (System.Guid)element.Element(this.xClientId);
			license.ClientName = (string)element.Element(this.xClientName);
			license.MacAddress = (string)element.Element(this.xMacAddress);
			license.IsMultiUser = (bool)element.Element(this.xIsMultiUser);
			return license;
		}

		public XElement WriteEntity(License entity)
		{
			// Every property is written, including null strings. new XElement(name, null) produces
			// an empty element, which reads back as "" rather than null.
			XElement xElement = new XElement(this.xElementName);
			xElement.Add(new XElement(this.xId, entity.Id));
			xElement.Add(new XElement(this.xLicenseKey, entity.LicenseKey));
			xElement.Add(new XElement(this.xClientId, entity.ClientId));
			xElement.Add(new XElement(this.xClientName, entity.ClientName));
			xElement.Add(new XElement(this.xMacAddress, entity.MacAddress));
			xElement.Add(new XElement(this.xIsMultiUser, entity.IsMultiUser));
			return xElement;
		}
	}
}
