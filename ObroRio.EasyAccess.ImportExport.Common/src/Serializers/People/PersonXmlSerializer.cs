/*
 * Maps a Person to and from a Persons element; the core fields use PN_-prefixed names and the
 * extra fields use plain names. Reading is split across calls: ReadEntity fills the person's own
 * fields, while ReadConnectedToLockingPlan, ReadAssignedMedia and ReadNavisionAssignedMedia each
 * pull plan or medium data from the same element. Writing is tied to one locking plan:
 * SetLockingPlan stores its id, and WriteEntity uses that id for ConnectedToLockingPlan and to
 * choose which media to list, so SetLockingPlan must come first.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.People
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.Data.Model.People;

    public class PersonXmlSerializer : EntityXmlSerializer, IPersonXmlSerializer
    {
        private readonly XName xElementName = XName.Get("Persons", "http://www.sea.ch/EasyAccess");
        private readonly XName xPicturePath = XName.Get("PicturePath", "http://www.sea.ch/EasyAccess");
        private readonly XName xMedia = XName.Get("Media", "http://www.sea.ch/EasyAccess");
        private readonly XName xConnectedToLockingPlan = XName.Get("ConnectedToLockingPlan", "http://www.sea.ch/EasyAccess");
        private readonly XName xAssignedMedia = XName.Get("AssignedMedia", "http://www.sea.ch/EasyAccess");
        private readonly XName xMediumDbId = XName.Get("MediumId", "http://www.sea.ch/EasyAccess");
        /// <summary>
        /// Set only by SetLockingPlan and read only by WriteEntity. Before the first call it is 0,
        /// so WriteEntity then matches plans and media against id 0.
        /// </summary>
        private int lockingPlanId;

        internal readonly XName XLastName = XName.Get("PN_Nachname", "http://www.sea.ch/EasyAccess");
        internal readonly XName XFirstName = XName.Get("PN_Vorname", "http://www.sea.ch/EasyAccess");
        /// <summary>
        /// Department and Note are written as empty elements by WriteEntity and are never read by
        /// ReadEntity.
        /// </summary>
        internal readonly XName XDepartment = XName.Get("PN_Abteilung", "http://www.sea.ch/EasyAccess");
        internal readonly XName XPersonalNumber = XName.Get("PN_PersonalNr", "http://www.sea.ch/EasyAccess");
        internal readonly XName XStreet = XName.Get("PN_Adresse", "http://www.sea.ch/EasyAccess");
        internal readonly XName XZip = XName.Get("PN_PLZ", "http://www.sea.ch/EasyAccess");
        internal readonly XName XCity = XName.Get("PN_Ort", "http://www.sea.ch/EasyAccess");
        internal readonly XName XPhoneWork = XName.Get("PN_TelefonNr", "http://www.sea.ch/EasyAccess");
        internal readonly XName XFunction = XName.Get("PN_Funktion", "http://www.sea.ch/EasyAccess");
        internal readonly XName XNote = XName.Get("PN_Bemerkung", "http://www.sea.ch/EasyAccess");
        internal readonly XName XStatusId = XName.Get("StatusId", "http://www.sea.ch/EasyAccess");
        internal readonly XName XGroupId = XName.Get("GroupId", "http://www.sea.ch/EasyAccess");
        internal readonly XName XStreet2 = XName.Get("Street2", "http://www.sea.ch/EasyAccess");
        internal readonly XName XCountry = XName.Get("Country", "http://www.sea.ch/EasyAccess");
        internal readonly XName XPhoneHome = XName.Get("Phone2", "http://www.sea.ch/EasyAccess");
        internal readonly XName XPhoneMobile = XName.Get("Phone3", "http://www.sea.ch/EasyAccess");
        internal readonly XName XFax = XName.Get("Fax", "http://www.sea.ch/EasyAccess");
        internal readonly XName XEmail = XName.Get("Email", "http://www.sea.ch/EasyAccess");
        internal readonly XName XFree1 = XName.Get("Free1", "http://www.sea.ch/EasyAccess");
        internal readonly XName XFree2 = XName.Get("Free2", "http://www.sea.ch/EasyAccess");
        internal readonly XName XMediumId = XName.Get("KE_KeyElNr", "http://www.sea.ch/EasyAccess");

        public XName XPicturePath => this.xPicturePath;
        public XName XMedia => this.xMedia;
        public override XName ElementName => this.xElementName;

        public Person ReadEntity(XElement element)
        {
            // Address and Phone use nested object initializers. These set properties on the
            // objects the Person already holds instead of creating new ones, so they rely on
            // Person initializing both. LockingPlans starts empty. GroupId and StatusId go through
            // int.TryParse and become null when the element is missing or not an integer: "7"
            // gives 7, and "" gives null. The out variable result is shared by both parses.
            var person = new Person()
            {
                LockingPlans = new List<Lockingplan>(),
                FirstName = GetChildElementValue(element, this.XFirstName, 64),
                LastName = GetChildElementValue(element, this.XLastName, 64),
                PersonalId = GetChildElementValue(element, this.XPersonalNumber, 64),
                Address =
                    {
                        Street = GetChildElementValue(element, this.XStreet, 128),
                        Street2 = GetChildElementValue(element, this.XStreet2, 128),
                        Zip = GetChildElementValue(element, this.XZip, 32),
                        City = GetChildElementValue(element, this.XCity, 128),
                        Country = GetChildElementValue(element, this.XCountry, 128)
                    },
                Function = GetChildElementValue(element, this.XFunction, 128),
                Phone =
                    {
                        Work = GetChildElementValue(element, this.XPhoneWork, 24),
                        Home = GetChildElementValue(element, this.XPhoneHome, 24),
                        Mobile = GetChildElementValue(element, this.XPhoneMobile, 24),
                        Fax = GetChildElementValue(element, this.XFax, 24)
                    },
                Email = GetChildElementValue(element, this.XEmail, 128),
                Free1 = GetChildElementValue(element, this.XFree1, 128),
                Free2 = GetChildElementValue(element, this.XFree2, 128),
                GroupId = int.TryParse(GetChildElementValue(element, this.XGroupId, -1), out var result) ? (int?)result : null,
                StatusId = int.TryParse(GetChildElementValue(element, this.XStatusId, -1), out result) ? (int?)result : null
            };

            return person;
        }

        public bool? ReadConnectedToLockingPlan(XElement element)
        {
            // Returns null when the element is absent, so a caller can tell "not stated" apart
            // from false. Present content goes through the bool cast, which accepts true, false, 1
            // or 0 and throws on any other text.
            var connectedToLockingPlanElement = element.Element(this.xConnectedToLockingPlan);
            if (connectedToLockingPlanElement != null)
            {
                return (bool)connectedToLockingPlanElement;
            }
            return null;
        }

        public ICollection<int> ReadNavisionAssignedMedia(XElement element)
        {
            var result = new Collection<int>();

            // Media elements are taken directly under the person element, with no AssignedMedia
            // wrapper. Order and duplicates are kept, and any element for which GetNullableInt
            // yields no value is skipped.
            foreach (var mediumIdElement in element.Elements(this.xMedia))
            {
                var mediumId = this.GetNullableInt(mediumIdElement);
                if (mediumId.HasValue)
                {
                    result.Add(mediumId.Value);
                }
            }

            return result;
        }

        public IList<int> ReadAssignedMedia(XElement element)
        {
            var mediaId = new List<int>();
            // A missing AssignedMedia wrapper gives an empty list. Inside the wrapper, each
            // MediumId child is cast to int, and the cast throws on non-integer text. This matches
            // the structure WriteEntity produces.
            var assignedMediaElement = element.Element(this.xAssignedMedia);
            if (assignedMediaElement != null)
            {
                assignedMediaElement.Elements(this.xMediumDbId).ForEach2(mediumId =>
                {
                    mediaId.Add((int) mediumId);
                });
            }

            return mediaId;
        }

        public XElement WriteEntity(Person entity)
        {
            // Children are added in a fixed order: the PN_ fields, then the optional ids, then the
            // extra fields, the picture name, the plan flag and the media.
            var result = new XElement(this.xElementName);
            result.Add(new XElement(this.XLastName, entity.LastName));
            result.Add(new XElement(this.XFirstName, entity.FirstName));
            result.Add(new XElement(this.XDepartment, string.Empty));
            result.Add(new XElement(this.XPersonalNumber, entity.PersonalId));
            result.Add(new XElement(this.XStreet, entity.Address.Street));
            result.Add(new XElement(this.XZip, entity.Address.Zip));
            result.Add(new XElement(this.XCity, entity.Address.City));
            result.Add(new XElement(this.XPhoneWork, entity.Phone.Work));
            result.Add(new XElement(this.XFunction, entity.Function));
            result.Add(new XElement(this.XNote, string.Empty));

            // StatusId and GroupId are written only when set; ReadEntity turns an absent element
            // back into null.
            if (entity.StatusId.HasValue)
            {
                result.Add(new XElement(this.XStatusId, entity.StatusId.Value));
            }

            if (entity.GroupId.HasValue)
            {
                result.Add(new XElement(this.XGroupId, entity.GroupId.Value));
            }
            
            result.Add(new XElement(this.XStreet2, entity.Address.Street2));
            result.Add(new XElement(this.XCountry, entity.Address.Country));
            result.Add(new XElement(this.XPhoneHome, entity.Phone.Home));
            result.Add(new XElement(this.XPhoneMobile, entity.Phone.Mobile));
            result.Add(new XElement(this.XFax, entity.Phone.Fax));
            result.Add(new XElement(this.XEmail, entity.Email));
            result.Add(new XElement(this.XFree1, entity.Free1));
            result.Add(new XElement(this.XFree2, entity.Free2));

            // Only a picture file name derived from the person's Id is written, for example
            // P_42.jpg; the photo itself is not.
            if (entity.Photo != null)
            {
                result.Add(new XElement(this.xPicturePath, this.GetPersonPictureName(entity)));
            }

            // Always written. It is true when any of the person's locking plans has the id set by
            // SetLockingPlan, so ReadConnectedToLockingPlan returns a value for this method's
            // output.
            result.Add(new XElement(this.xConnectedToLockingPlan, entity.LockingPlans.Any(lp => lp.Id == this.lockingPlanId)));

            // Only media belonging to the current locking plan are listed, each as a MediumId
            // holding the medium's Id. If there are none, the AssignedMedia wrapper is omitted and
            // ReadAssignedMedia returns an empty list.
            var assignedMedia = entity.AssignedMedia.Where(am => am.LockingplanId == this.lockingPlanId).ToList();
            if (assignedMedia.Any())
            {
                var assignedMediaElement = new XElement(this.xAssignedMedia);
                foreach (var assignedMedium in assignedMedia)
                {
                    assignedMediaElement.Add(new XElement(this.xMediumDbId, assignedMedium.Id));
                }

                result.Add(assignedMediaElement);
            }

            return result;
        }

        public string GetPersonPictureName(Person person)
        {
            // The invariant culture keeps the name independent of the current culture; Id 1234
            // gives P_1234.jpg.
            return string.Format(CultureInfo.InvariantCulture, "P_{0}.jpg", person.Id);
        }

        public void SetLockingPlan(int lockingplanId)
        {
            // Affects every later WriteEntity call on this instance until it is called again.
            // Reading is unaffected.
            this.lockingPlanId = lockingplanId;
        }
    }
}
