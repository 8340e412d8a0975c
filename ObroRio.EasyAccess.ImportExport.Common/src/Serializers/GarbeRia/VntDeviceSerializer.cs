/*
 * Converts VNT devices to and from XML elements in the serializer's namespace. ReadEntity maps the
 * child elements onto a VntDevice. It then calls ReadZipAndCity to split the combined zip/city
 * text into the address that the initializer created. WriteEntity builds the element in the
 * reverse direction. Status and language are zero-based in the file and one-based in the model.
 * The auto-update and event-collection flags are optional elements: they are written only when set
 * and read as false when absent.
 */
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.GarbeRia;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.GarbeRia
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class VntDeviceSerializer : EntityXmlSerializer, IVntDeviceSerializer
    {
        public override XName ElementName { get { return xElementName; } }

        private readonly XName xElementName = XName.Get("VNT", Namespace);


        internal readonly XName XNumber = XName.Get("VN_VntNr", Namespace);

        internal readonly XName XCode = XName.Get("VN_VntCode", Namespace);

        internal readonly XName XStatus = XName.Get("VN_StatusEl", Namespace);

        internal readonly XName XSwVersion = XName.Get("VN_SWVersion", Namespace);

        internal readonly XName XLang = XName.Get("VN_Sprache", Namespace);

        internal readonly XName XIpAddress = XName.Get("VN_IPAddress", Namespace);

        internal readonly XName XPort = XName.Get("VN_TCPPort", Namespace);

        internal readonly XName XGateway = XName.Get("VN_DefaultGateway", Namespace);

        internal readonly XName XSubnetMask = XName.Get("VN_SubnetMask", Namespace);

        internal readonly XName XArtName = XName.Get("VN_ArtName", Namespace);

        internal readonly XName XRoom = XName.Get("VN_Raum", Namespace);

        internal readonly XName XStreet = XName.Get("VN_Strasse", Namespace);

        internal readonly XName XZipAndCity = XName.Get("VN_PLZOrt", Namespace);

        internal readonly XName XNote = XName.Get("VN_Bemerkungen", Namespace);

        internal readonly XName XAutoUpdate = XName.Get("VN_AutoUpdate_Activate", Namespace);

        internal readonly XName XCollectEventst = XName.Get("VN_Ereignisse_Activate", Namespace);

        internal readonly XName XEventsCount = XName.Get("VN_EreignissegmentLesen", Namespace);

        internal readonly XName XTimeoutStartDelayTime = XName.Get("VN_TimeoutStartDelayTime", Namespace);

        internal readonly XName XTimeoutMediumTime = XName.Get("VN_TimeoutMediumTime", Namespace);

        internal readonly XName XTimeoutSearchError = XName.Get("VN_TimeoutSearchError", Namespace);

        internal readonly XName XTimeoutIncorrectMedium = XName.Get("VN_TimeoutIncorrectMedium", Namespace);

        internal readonly XName XTimeoutMutationMediumOk = XName.Get("VN_TimeoutMutationMediumOK", Namespace);

        internal readonly XName XTimeoutMutationMediumFailed = XName.Get("VN_TimeoutMutationMediumFailed", Namespace);

        internal readonly XName XValidationDays = XName.Get("VN_AutoUpdateAnzahlTage", Namespace);

        internal readonly XName XArticelNr = XName.Get("SEAArtikelnummer", Namespace);

        /// <summary>
        /// This is the same unanchored pattern the UIU serializer uses: three to six digits, then
        /// one or two whitespace characters, then the city. For example, "56789  Town" gives zip
        /// "56789" and city "Town".
        /// </summary>
        private readonly Regex addressRegex = new Regex(@"(?<zip>\d{3,6})\s{1,2}(?<city>.*)");



        public VntDevice ReadEntity(XElement element)
        {
            // Number, code, status, language, port, event count, the six timeouts and validation
            // days are cast to int, so each must be present and numeric or the read throws. The
            // IP, gateway and mask texts become null when absent. No PcInterface is read for these
            // devices.
            var entity = new VntDevice
            {
                Number = (int) element.Element(XNumber),
                Code = (int) element.Element(XCode),
                FunctionalStatusId = (int) element.Element(XStatus) + 1,
                SoftwareVersion = GetChildElementValue(element, XSwVersion, 8),
                LanguageId = (int) element.Element(XLang) + 1,
                IpAddress = new global::ObroRio.EasyAccess.Data.Model.Common.IpAddress
                {
                    Ip = (string) element.Element(XIpAddress),
                    DefaultGateway = (string) element.Element(XGateway),
                    SubnetMask = (string) element.Element(XSubnetMask),
                    Port = (int) element.Element(XPort)
                },
                ValidationActive = element.Element(XAutoUpdate) != null && (bool)element.Element(XAutoUpdate),
                CollectsEvents = element.Element(XCollectEventst) != null && (bool) element.Element(XCollectEventst),
                EventsCount = (int) element.Element(XEventsCount),
                TimeoutStartDelayTime = (int) element.Element(XTimeoutStartDelayTime),
                TimeoutMediumTime = (int) element.Element(XTimeoutMediumTime),
                TimeoutSearchError = (int) element.Element(XTimeoutSearchError),
                TimeoutIncorrectMedium = (int) element.Element(XTimeoutIncorrectMedium),
                TimeoutMutationMediumOk = (int) element.Element(XTimeoutMutationMediumOk),
                TimeoutMutationMediumFailed = (int) element.Element(XTimeoutMutationMediumFailed),
                Name = GetChildElementValue(element, XArtName, 64),
                Address = new global::ObroRio.EasyAccess.Data.Model.Common.Address
                {
                    Name = GetChildElementValue(element, XRoom, 30),
                    Street = GetChildElementValue(element, XStreet, 128)
                },
                Note = GetChildElementValue(element, XNote, 512),
                ValidationDays = (int) element.Element(XValidationDays),
                ArticleNumber = GetChildElementValue(element, XArticelNr, 30)
            };

            // This call runs after the initializer because it writes into the Address created
            // there.
            ReadZipAndCity(element, entity);

            return entity;
        }

        public XElement WriteEntity(VntDevice entity)
        {
            var element = new XElement(ElementName);

            // The entity Id goes into XIdx; ReadEntity does not read it back.
            element.SetAttributeValue(XIdx, entity.Id);

            element.Add(new XElement(XNumber, entity.Number));
            element.Add(new XElement(XCode, entity.Code));
            element.Add(new XElement(XStatus, entity.FunctionalStatusId - 1));
            element.Add(new XElement(XSwVersion, entity.SoftwareVersion));
            // Subtracting one restores the zero-based file value, so LanguageId 1 is stored as 0.
            element.Add(new XElement(XLang, entity.LanguageId - 1));
            element.Add(new XElement(XIpAddress, entity.IpAddress.Ip));
            element.Add(new XElement(XPort, entity.IpAddress.Port));
            element.Add(new XElement(XGateway, entity.IpAddress.DefaultGateway));
            element.Add(new XElement(XSubnetMask, entity.IpAddress.SubnetMask));
            element.Add(new XElement(XEventsCount, entity.EventsCount));
            element.Add(new XElement(XTimeoutStartDelayTime, entity.TimeoutStartDelayTime));
            element.Add(new XElement(XTimeoutMediumTime, entity.TimeoutMediumTime));
            element.Add(new XElement(XTimeoutSearchError, entity.TimeoutSearchError));
            element.Add(new XElement(XTimeoutIncorrectMedium, entity.TimeoutIncorrectMedium));
            element.Add(new XElement(XTimeoutMutationMediumOk, entity.TimeoutMutationMediumOk));
            element.Add(new XElement(XTimeoutMutationMediumFailed, entity.TimeoutMutationMediumFailed));
            element.Add(new XElement(XArtName, entity.Name));
            element.Add(new XElement(XRoom, entity.Address.Name));
            element.Add(new XElement(XStreet, entity.Address.Street));
            // Zip and city are joined with one space so ReadZipAndCity can split them again. For
            // example, Zip "1234" and City "Town" give "1234 Town".
            element.Add(new XElement(XZipAndCity, string.Format("{0} {1}", entity.Address.Zip, entity.Address.City)));
            element.Add(new XElement(XNote, entity.Note));
            element.Add(new XElement(XValidationDays, entity.ValidationDays));
            element.Add(new XElement(XArticelNr, entity.ArticleNumber));
            // Written as a constant 0 and not read back by ReadEntity.
            element.Add(new XElement(XName.Get("Menge", Namespace), 0));

            // The flags are added after Menge and only when true. A false flag leaves no element,
            // which ReadEntity turns back into false.
            if (entity.ValidationActive)
            {
                element.Add(new XElement(XAutoUpdate, 1));
            }

            if (entity.CollectsEvents)
            {
                element.Add(new XElement(XCollectEventst, 1));
            }

            return element;
        }

        /// <summary>
        /// The zip/city element must exist, because Regex.Match throws on null. On a match, the
        /// city is limited to 128 characters and the zip to 32. Otherwise the full text becomes
        /// City and Zip stays unset.
        /// </summary>
        private void ReadZipAndCity(XElement element, VntDevice entity)
        {
            string zipAndCity = (string) element.Element(XZipAndCity);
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
