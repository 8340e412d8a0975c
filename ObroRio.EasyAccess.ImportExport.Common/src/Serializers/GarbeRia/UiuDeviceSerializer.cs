/*
 * Converts UIU devices and their assigned components between model objects and XML elements in the
 * serializer's namespace. ReadEntity maps the children of a device element onto a UiuDevice. It
 * then calls ReadZipAndCity to split the combined zip/city text into the address. WriteEntity
 * works in reverse and joins zip and city with a space. Components are separate UIUComp elements
 * linked to a device only by its code: GetComponents selects the ones matching a code, and
 * WriteAssignedComponents emits one for each used slot. Several numeric fields are zero-based in
 * XML and one-based in the model, so reading adds one and writing subtracts one.
 */
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.Common;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.GarbeRia
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class UiuDeviceSerializer : EntityXmlSerializer, IUiuDeviceSerializer
    {
        public override XName ElementName { get { return xElementName; } }

        private readonly XName xElementName = XName.Get("UIU", Namespace);

        internal readonly XName XUiuComponentElementName = XName.Get("UIUComp", Namespace);

        internal readonly XName XComponentCode = XName.Get("ZU_UIUCode", Namespace);

        internal readonly XName XComponentSc = XName.Get("ZU_ZylCode", Namespace);

        internal readonly XName XComponentInterface = XName.Get("ZU_UIUInterfaceNr", Namespace);

        internal readonly XName XComponentStatus = XName.Get("ZU_Status", Namespace);

        internal readonly XName XComponentTimeOk = XName.Get("ZU_TimeOK", Namespace);

        internal readonly XName XComponentTimeNotOk = XName.Get("ZU_TimeNOK", Namespace);

        internal readonly XName XNumber = XName.Get("UI_UIUNr", Namespace);

        internal readonly XName XOrder = XName.Get("UI_UIUReihenfolge", Namespace);

        internal readonly XName XCode = XName.Get("UI_UIUCode", Namespace);

        internal readonly XName XStatus = XName.Get("UI_StatusEl", Namespace);

        internal readonly XName XSwVersion = XName.Get("UI_SWVersion", Namespace);

        internal readonly XName XModel = XName.Get("UI_Model", Namespace);

        internal readonly XName XNote = XName.Get("UI_Bemerkung", Namespace);

        internal readonly XName XPcInterface = XName.Get("UI_PCInterface", Namespace);

        internal readonly XName XZylInterface = XName.Get("UI_ZylInterface", Namespace);

        internal readonly XName XArtName = XName.Get("UI_ArtName", Namespace);

        internal readonly XName XRoom = XName.Get("UI_Raum", Namespace);

        internal readonly XName XStreet = XName.Get("UI_Strasse", Namespace);

        internal readonly XName XZipAndCity = XName.Get("UI_PLZOrt", Namespace);

        internal readonly XName XIpAddress = XName.Get("UI_IPAddress", Namespace);

        internal readonly XName XGateway = XName.Get("UI_DefaultGateway", Namespace);

        internal readonly XName XSubnetMask = XName.Get("UI_SubnetMask", Namespace);

        internal readonly XName XPort = XName.Get("UI_TCPPort", Namespace);

        internal readonly XName XArticel = XName.Get("SEAArtikelnummer", Namespace);

        /// <summary>
        /// The pattern is unanchored. It finds the first run of three to six digits that is
        /// followed by one or two whitespace characters, and everything after that, up to a line
        /// break, becomes the city. For example, "1234 Town" gives zip "1234" and city "Town",
        /// while text with no such digit run does not match.
        /// </summary>
        private readonly Regex addressRegex = new Regex(@"(?<zip>\d{3,6})\s{1,2}(?<city>.*)");

        /// <summary>
        /// Caps InterfaceNumber on read and equals the number of component slots that
        /// WriteAssignedComponents walks.
        /// </summary>
        private const int MaxNumberOfInterfaces = 6;

        /// <summary>
        /// Scans the direct UIUComp children of element and keeps those whose ZU_UIUCode equals
        /// uiuDeviceCode, so one parent can hold the components of many devices. Each kept element
        /// needs all five fields: the explicit int and bool casts throw when a field is missing or
        /// unparsable. Status accepts true, false, 1 or 0.
        /// </summary>
        public UiuComponent[] GetComponents(XElement element, int uiuDeviceCode)
        {
            return element.Elements(XUiuComponentElementName).Where(e => (int)e.Element(XComponentCode) == uiuDeviceCode)
                        .Select(elm => new UiuComponent
                        {
                            CylinderCode = (int)elm.Element(XComponentSc) != 0 ? (int?)elm.Element(XComponentSc) : null,
                            InterfaceNumber = ((int)elm.Element(XComponentInterface) + 1 > MaxNumberOfInterfaces) ? MaxNumberOfInterfaces : (int)elm.Element(XComponentInterface) + 1,
                            Status = (bool)elm.Element(XComponentStatus),
                            OpenTimeout = (int)elm.Element(XComponentTimeOk),
                            LockTimeout = (int)elm.Element(XComponentTimeNotOk)
                        }).ToArray();
        }

        public System.Collections.Generic.IEnumerable<XElement> WriteAssignedComponents(UiuDevice device)
        {
            // Takes the six fixed slots in order and keeps the first MaxComponentCount of them. A
            // count of 2 emits slots 1 and 2, a count above six still emits six, and zero or less
            // emits none. The result is lazy, so elements are built only when enumerated. Each
            // used slot must be non-null because CreateComponentElement reads its fields.
            var components = new[] { device.UiuComponent1, device.UiuComponent2, device.UiuComponent3, device.UiuComponent4, device.UiuComponent5, device.UiuComponent6 };

            return components.Take(device.MaxComponentCount).Select(component => CreateComponentElement(device.Code, component));
        }

        private XElement CreateComponentElement(int uiuCode, UiuComponent component)
        {
            var element = new XElement(XUiuComponentElementName);

            // Written as a constant 0; GetComponents never reads it.
            element.Add(new XElement(XName.Get("ZU_ZylinderUIUNr", Namespace), 0));

            element.Add(new XElement(XComponentSc, component.CylinderCode ?? 0));
            element.Add(new XElement(XComponentCode, uiuCode));
            // Reverses the +1 applied in GetComponents, so model interface 1 is stored as 0.
            element.Add(new XElement(XComponentInterface, component.InterfaceNumber - 1));
            // Stored as 1 or 0, which the bool cast in GetComponents parses back.
            element.Add(new XElement(XComponentStatus, component.Status ? 1 : 0));
            element.Add(new XElement(XComponentTimeOk, component.OpenTimeout));
            element.Add(new XElement(XComponentTimeNotOk, component.LockTimeout));

            return element;
        }

        public UiuDevice ReadEntity(XElement element)
        {
            // XNumber, XCode, XOrder, XStatus, XPcInterface, XPort and XZylInterface are cast to
            // int, so they must be present and numeric. The IP, gateway and mask texts become null
            // when absent.
            var device = new UiuDevice
            {
                Number = (int)element.Element(XNumber),
                Code = (int)element.Element(XCode),
                OrderIndex = (int)element.Element(XOrder),
                FunctionalStatusId = (int)element.Element(XStatus) + 1,
                SoftwareVersion = GetChildElementValue(element, XSwVersion, 8),
                Model = GetChildElementValue(element, XModel, 24),
                Note = GetChildElementValue(element, XNote, 512),
                IpAddress = new global::ObroRio.EasyAccess.Data.Model.Common.IpAddress
                {
                    // The cast accepts any integer into the enum without a range check.
                    PcInterface = (PcInterface)(int)element.Element(XPcInterface),
                    Ip = (string)element.Element(XIpAddress),
                    DefaultGateway = (string)element.Element(XGateway),
                    SubnetMask = (string)element.Element(XSubnetMask),
                    Port = (int)element.Element(XPort)
                },
                MaxComponentCount = (int)element.Element(XZylInterface),
                Name = GetChildElementValue(element, XArtName, 64),
                Address = new global::ObroRio.EasyAccess.Data.Model.Common.Address
                {
                    Name = GetChildElementValue(element, XRoom, 30),
                    Street = GetChildElementValue(element, XStreet, 128)
                },
                ArticleNumber = GetChildElementValue(element, XArticel, 30)
            };

            // This call must follow the initializer because ReadZipAndCity writes into the Address
            // object created there.
            ReadZipAndCity(element, device);

            return device;
        }

        public XElement WriteEntity(UiuDevice entity)
        {
            var element = new XElement(ElementName);

            // The entity Id goes into the XIdx attribute; ReadEntity does not read it back.
            element.SetAttributeValue(XIdx, entity.Id);

            element.Add(new XElement(XNumber, entity.Number));
            element.Add(new XElement(XOrder, entity.OrderIndex));
            element.Add(new XElement(XCode, entity.Code));
            element.Add(new XElement(XStatus, entity.FunctionalStatusId - 1));
            element.Add(new XElement(XSwVersion, entity.SoftwareVersion));
            element.Add(new XElement(XModel, entity.Model));
            element.Add(new XElement(XNote, entity.Note));
            element.Add(new XElement(XPcInterface, (int)entity.IpAddress.PcInterface));
            element.Add(new XElement(XZylInterface, entity.MaxComponentCount));
            // UI_KeyInterface, and Menge at the end, are written as constant 0 and are not read by
            // ReadEntity.
            element.Add(new XElement(XName.Get("UI_KeyInterface", Namespace), 0));
            element.Add(new XElement(XArtName, entity.Name));
            element.Add(new XElement(XRoom, entity.Address.Name));
            element.Add(new XElement(XStreet, entity.Address.Street));
            // Zip and city are joined with one space, which the address pattern splits again when
            // the zip has three to six digits. For example, Zip "1234" and City "Town" give "1234
            // Town".
            element.Add(new XElement(XZipAndCity, string.Format("{0} {1}", entity.Address.Zip, entity.Address.City)));
            element.Add(new XElement(XIpAddress, entity.IpAddress.Ip));
            element.Add(new XElement(XGateway, entity.IpAddress.DefaultGateway));
            element.Add(new XElement(XSubnetMask, entity.IpAddress.SubnetMask));
            element.Add(new XElement(XPort, entity.IpAddress.Port));
            element.Add(new XElement(XArticel, entity.ArticleNumber));
            element.Add(new XElement(XName.Get("Menge", Namespace), 0));

            return element;
        }

        /// <summary>
        /// The zip/city element must be present, because Regex.Match throws on a null string. On a
        /// match, the city is cut to at most 128 characters and the zip to 32. Otherwise the whole
        /// text goes to City and Zip is left unset.
        /// </summary>
        private void ReadZipAndCity(XElement element, UiuDevice entity)
        {
            string zipAndCity = (string)element.Element(XZipAndCity);
            Match match = addressRegex.Match(zipAndCity);

            if (match.Success)
            {
                entity.Address.City = (match.Groups["city"].Value.Length > 128) ? match.Groups["city"].Value.Substring(0, 128) : match.Groups["city"].Value;
                entity.Address.Zip = (match.Groups["zip"].Value.Length > 32) ? match.Groups["zip"].Value.Substring(0, 32) : match.Groups["zip"].Value;
            }
            else
            {
                entity.Address.City = zipAndCity;
            }
        }
    }
}
