/*
 * Converts Medium entities to and from XML elements named Media in the EasyAccess namespace, using
 * a table of per-element rules built once in the constructor. Each rule pairs a child element name
 * and a number with a getter that produces the written value and, for most, a setter that applies
 * a read string back to the entity. Many elements are written with fixed placeholder values
 * regardless of the entity. On read, a constructor rule inspects KE_KeyCode and KE_ServiceFunction
 * to pick the concrete medium class, which it then deserializes with the same rules. The private
 * Convert/Get method pairs translate between the model's ids and the codes used in the XML.
 * Several setters build on state left by others: KE_KeyTyp creates the Article that other setters
 * write into, BlocksCount creates the MediumCapacity that OccupiedBlocks updates, and the two bow
 * colour elements assemble one slash-separated string.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Extensions;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media
{
    /// <summary>
    /// The serializer is used for the FocusPro and Foreign philosophies.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public class MediumXmlSerializer : EntityXmlSerializer, IMediumXmlSerializer
    {
        /// <summary>
        /// Management status names used both by ConvertManagementStatusToXml when writing and by
        /// the case-sensitive switch in GetManagementStatusIdFromXml when reading, so changing one
        /// changes both the output and what is recognised on input.
        /// </summary>
        private const string Delivered = "Delivered";
        private const string Depot = "Depot";
        private const string HandedOver = "HandedOver";
        private const string Lost = "Lost";
        private const string Destroyed = "Destroyed";
        private const string Defect = "Defect";
        /// <summary>
        /// Root element name for a serialized medium; WriteEntity uses it and ElementName exposes
        /// it.
        /// </summary>
        private readonly XName xElementName = XName.Get("Media", "http://www.sea.ch/EasyAccess");
        /// <summary>
        /// Unqualified attribute that tags both bow colour elements with a two-letter culture code;
        /// on read, elements lacking it are never applied.
        /// </summary>
        private readonly XName xLanguage = XName.Get("language");
        /// <summary>
        /// Child element names in the EasyAccess namespace; the string names given to the rules in
        /// the constructor match the local parts of these, and the fields themselves are used where
        /// code reads elements directly, such as the constructor rule and the depot and designation
        /// lookups.
        /// </summary>
        internal readonly XName XSeaId = XName.Get("KE_KeyElNr", "http://www.sea.ch/EasyAccess");
        internal readonly XName XMediumKind = XName.Get("Mediumsart", "http://www.sea.ch/EasyAccess");
        internal readonly XName XDesignationSeaId = XName.Get("KE_ID", "http://www.sea.ch/EasyAccess");
        internal readonly XName XArticleNumber = XName.Get("SEAArtikelnummer", "http://www.sea.ch/EasyAccess");
        internal readonly XName XAmount = XName.Get("Menge", "http://www.sea.ch/EasyAccess");
        internal readonly XName XMediumTypeId = XName.Get("KM_KeyTypMech", "http://www.sea.ch/EasyAccess");
        internal readonly XName XFunctionalStatus = XName.Get("KE_ElStatus", "http://www.sea.ch/EasyAccess");
        internal readonly XName XSequentialNumber = XName.Get("Fortlaufendenummer", "http://www.sea.ch/EasyAccess");
        internal readonly XName XCode = XName.Get("KE_KeyCode", "http://www.sea.ch/EasyAccess");
        internal readonly XName XBadgeNumber = XName.Get("KE_AusweisNummer", "http://www.sea.ch/EasyAccess");
        internal readonly XName XCollectsBatteryStatus = XName.Get("KE_CollectBattStatus", "http://www.sea.ch/EasyAccess");
        internal readonly XName XUniqueId = XName.Get("KE_UniqueID", "http://www.sea.ch/EasyAccess");
        internal readonly XName XLegicUid = XName.Get("LegicUID2", "http://www.sea.ch/EasyAccess");
        internal readonly XName XMyfareId = XName.Get("MyfareID", "http://www.sea.ch/EasyAccess");
        internal readonly XName XTransponderAws = XName.Get("TransponderAWS", "http://www.sea.ch/EasyAccess");
        internal readonly XName XReserveId = XName.Get("ReserveID", "http://www.sea.ch/EasyAccess");
        internal readonly XName XKeyOrder = XName.Get("KM_KeyReihenfolge", "http://www.sea.ch/EasyAccess");
        internal readonly XName XKeyGroup = XName.Get("KM_Gruppe", "http://www.sea.ch/EasyAccess");
        internal readonly XName XHasCommunicationFunction = XName.Get("KE_BerStatus", "http://www.sea.ch/EasyAccess");
        internal readonly XName XHasTransactions = XName.Get("KE_TAL", "http://www.sea.ch/EasyAccess");
        internal readonly XName XZek = XName.Get("KE_ZEK", "http://www.sea.ch/EasyAccess");
        internal readonly XName XStartDateActive = XName.Get("KE_DatumStartAktiv", "http://www.sea.ch/EasyAccess");
        internal readonly XName XStartDate = XName.Get("KE_DatumStart", "http://www.sea.ch/EasyAccess");
        internal readonly XName XEndDateActive = XName.Get("KE_DatumEndAktiv", "http://www.sea.ch/EasyAccess");
        internal readonly XName XEndDate = XName.Get("KE_DatumEnd", "http://www.sea.ch/EasyAccess");
        internal readonly XName XMutationNumber = XName.Get("KE_MutationNr", "http://www.sea.ch/EasyAccess");
        internal readonly XName XCollectsEvents = XName.Get("KE_CollectEvents", "http://www.sea.ch/EasyAccess");
        internal readonly XName XMediumCapacity = XName.Get("BlocksCount", "http://www.sea.ch/EasyAccess");
        internal readonly XName XOccupiedBlocks = XName.Get("OccupiedBlocks", "http://www.sea.ch/EasyAccess");
        internal readonly XName XDescription = XName.Get("Bemerkung", "http://www.sea.ch/EasyAccess");
        internal readonly XName XDoesReadCylinder = XName.Get("ZylinderLeser", "http://www.sea.ch/EasyAccess");
        internal readonly XName XDeniedComponents = XName.Get("SCListe", "http://www.sea.ch/EasyAccess");
        internal readonly XName XCorruptedData = XName.Get("CorruptedData", "http://www.sea.ch/EasyAccess");
        internal readonly XName XContactTechnology = XName.Get("KontaktChip", "http://www.sea.ch/EasyAccess");
        internal readonly XName XContactLessTechnology = XName.Get("RFIDChip", "http://www.sea.ch/EasyAccess");
        internal readonly XName XAutoUpdateActive = XName.Get("KE_AutoUpdateDatumEndAktiv", "http://www.sea.ch/EasyAccess");
        internal readonly XName XAutoUpdateFPlus = XName.Get("KE_AutoUpdateFplusDate", "http://www.sea.ch/EasyAccess");
        internal readonly XName XAutoUpdateFPlusActive = XName.Get("IsActive", "http://www.sea.ch/EasyAccess");
        internal readonly XName XAutoUpdateFPlusDate = XName.Get("Date", "http://www.sea.ch/EasyAccess");
        internal readonly XName XAutoUpdateDistance = XName.Get("KE_AutoUpdateDistance", "http://www.sea.ch/EasyAccess");
        internal readonly XName XKeyType = XName.Get("KE_KeyTyp", "http://www.sea.ch/EasyAccess");
        internal readonly XName XBowColorFirst = XName.Get("KE_Farbe", "http://www.sea.ch/EasyAccess");
        internal readonly XName XBowColorSecond = XName.Get("Reidenfarbe", "http://www.sea.ch/EasyAccess");
        internal readonly XName XMultiApplication = XName.Get("KE_MultiApplication", "http://www.sea.ch/EasyAccess");
        internal readonly XName XPersonNumber = XName.Get("KE_PersonNr", "http://www.sea.ch/EasyAccess");
        internal readonly XName XServiceFunction = XName.Get("KE_ServiceFunction", "http://www.sea.ch/EasyAccess");
        internal readonly XName XChipMemorySize = XName.Get("RFIDGroesse", "http://www.sea.ch/EasyAccess");
        internal readonly XName XTimeProfileName = XName.Get("MediaZeitprofilName", "http://www.sea.ch/EasyAccess");
        internal readonly XName XAccessprofileName = XName.Get("BPName", "http://www.sea.ch/EasyAccess");
        internal readonly XName XManagementStatus = XName.Get("Status", "http://www.sea.ch/EasyAccess");
        internal readonly XName XDepot = XName.Get("Depot", "http://www.sea.ch/EasyAccess");
        internal readonly XName XOldDepot = XName.Get("OldDepot", "http://www.sea.ch/EasyAccess");
        internal readonly XName XDepotId = XName.Get("MediaDepotId", "http://www.sea.ch/EasyAccess");
        internal readonly XName XDepotPlace = XName.Get("Place", "http://www.sea.ch/EasyAccess");
        /// <summary>
        /// Private, unlike the names above, and read only by GetDesignationId; the rule named
        /// DesignationId writes this same element.
        /// </summary>
        private readonly XName xDesignationId = XName.Get("DesignationId", "http://www.sea.ch/EasyAccess");

        /// <summary>
        /// Built once by the constructor and shared by every read and write, including the
        /// deserialization calls made from CreateElectronicMedium.
        /// </summary>
        protected SerializerRules Rules { get; private set; }

        public MediumXmlSerializer()
        {
            Rules = new SerializerRules();
            // A null SeaId is written as 0 and 0 is read back as null, so the two are
            // interchangeable; this rule and KE_AusweisNummer are the only ones passed
            // SerializeFromEntity.
            Rules.AddPropertySerializationRule("KE_KeyElNr", 0, e => ((Medium)e).SeaId.GetValueOrDefault(), (s, e) =>
            {
                // int.Parse uses the current culture and throws on empty or non-numeric text.
                int i = int.Parse(s);
                ((Medium)e).SeaId = i != 0 ? (int?)i : null;
            }, SerializerType.SerializeFromEntity);
            // Written as 1 for any ElectronicMediumBase and 0 otherwise.
            Rules.AddPropertySerializationRule("Mediumsart", 1, e => e is ElectronicMediumBase ? 1 : 0);
            // KE_KeyCode is what the constructor rule reads to choose the class: int.MaxValue
            // marks a ForeignMedium, and every other entity writes 0.
            Rules.AddPropertySerializationRule("KE_KeyCode", 2, e => e is ForeignMedium ? int.MaxValue : 0);
            // Rules given only a getter that ignores the entity, like this one, write the same
            // fixed value for every medium.
            Rules.AddPropertySerializationRule("Fortlaufendenummer", 3, e => 0);
            // The setter replaces Article with a new ManufacturedArticle carrying only the key
            // type and the entity id, so any article values set before it are discarded, while the
            // later Article setters expect this object to exist. Example: the text 3 becomes key
            // type 6, which writes back as 3.
            Rules.AddPropertySerializationRule("KE_KeyTyp", 4, e => ConvertKeyTypeIdToXml(((Medium)e).Article.KeyTypeId),
                                                        (s, e) => ((Medium)e).Article = new ManufacturedArticle
                                                        {
                                                            KeyTypeId = GetKeyTypeIdFromXml(s),
                                                            Id = e.Id
                                                        });
            // Writes the DesignationId, which GetDesignationSeaId reads back from KE_ID.
            Rules.AddPropertySerializationRule("KE_ID", 5, e => ((Medium)e).DesignationId);
            Rules.AddPropertySerializationRule("KE_BerStatus", 6, e => false);
            Rules.AddPropertySerializationRule("KE_TAL", 7, e => false);
            Rules.AddPropertySerializationRule("KE_ZEK", 8, e => false);
            // Status ids 1 to 3 map to codes 0 to 2; a null or unknown id writes 0, and an unknown
            // code reads as 1.
            Rules.AddPropertySerializationRule("KE_ElStatus", 9, e => ConvertFunctionalStatusIdToXml(((Medium)e).FunctionalStatusId),
                                                                (s, e) => ((Medium)e).FunctionalStatusId = GetFunctionalStatusIdFromXml(s));

            // Start and end validity flags and dates exist only on StandardUseElectronicMedium;
            // other media write false and have the value skipped on read, and a null flag also
            // writes false.
            Rules.AddPropertySerializationRule("KE_DatumStartAktiv", 10, 
                e => e is StandardUseElectronicMedium && ((StandardUseElectronicMedium)e).StartDate.IsActive.HasValue 
                            ? ((StandardUseElectronicMedium)e).StartDate.IsActive.Value : false,
                (s, e) =>
                {
                    // Non-standard media are left untouched, so reading these elements for a
                    // mechanical or foreign medium has no effect.
                    if (e is StandardUseElectronicMedium)
                    {
                        ((StandardUseElectronicMedium)e).StartDate.IsActive = ParseBool(s);
                    }
                });
            // A missing date is written as the first day of year 1 rather than omitted, so every
            // medium carries the element.
            Rules.AddPropertySerializationRule("KE_DatumStart", 11, 
                e => e is StandardUseElectronicMedium && ((StandardUseElectronicMedium)e).StartDate.Date.HasValue 
                            ? ConvertDateToXml(((StandardUseElectronicMedium)e).StartDate.Date.Value) : ConvertDateToXml(new DateTime(1,1,1)),
                (s, e) =>
                {
                    if (e is StandardUseElectronicMedium)
                    {
                        ((StandardUseElectronicMedium)e).StartDate.Date = ParseDate(s);
                    }
                });
            Rules.AddPropertySerializationRule("KE_DatumEndAktiv", 12,
                e => e is StandardUseElectronicMedium && ((StandardUseElectronicMedium)e).EndDate.IsActive.HasValue 
                            ? ((StandardUseElectronicMedium)e).EndDate.IsActive.Value : false,
                (s, e) =>
                {
                    if (e is StandardUseElectronicMedium)
                    {
                        ((StandardUseElectronicMedium)e).EndDate.IsActive = ParseBool(s);
                    }
                });
            Rules.AddPropertySerializationRule("KE_DatumEnd", 13, 
                e => e is StandardUseElectronicMedium && ((StandardUseElectronicMedium)e).EndDate.Date.HasValue 
                            ? ConvertDateToXml(((StandardUseElectronicMedium)e).EndDate.Date.Value) : ConvertDateToXml(new DateTime(1,1,1)),
                (s, e) =>
                {
                    if (e is StandardUseElectronicMedium)
                    {
                        ((StandardUseElectronicMedium)e).EndDate.Date = ParseDate(s);
                    }
                });
            // First bow colour: the getter writes the part before the first slash of
            // Article.BowColor. The setter applies the value only when its language attribute
            // matches the current thread culture, ignoring case, and the value is not blank, and
            // it stores the value with a trailing slash so the second colour can be appended.
            Rules.AddPropertySerializationRule("KE_Farbe", 14, e => BowColorLocal(e),
                                                         (s, e) =>
                                                         {
                                                             // This is the same culture the getter writes into
                                                             // the attribute, so colours come back only when
                                                             // export and import run under the same two-letter
                                                             // language.
                                                             var language = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
                                                             // The setter receives the whole element as XML text,
                                                             // as the Depot setters also do, so it is parsed
                                                             // again here to reach the language attribute.
                                                             var bowColor = XElement.Parse(s);
                                                             var languageAttribute = bowColor.Attribute(xLanguage);
                                                             var lang = languageAttribute == null ? null : languageAttribute.Value;
                                                             // A missing language attribute gives null, which
                                                             // never equals the culture code, so such elements
                                                             // are ignored.
                                                             if (String.Compare(language, lang, true, CultureInfo.InvariantCulture) == 0
                                                                 && !String.IsNullOrWhiteSpace(bowColor.Value))
                                                             {
                                                                 ((Medium)e).Article.BowColor =
                                                                    bowColor.Value + "/";
                                                             }
                                                         },
                                                         SerializerType.Default | SerializerType.Complex | SerializerType.Localized);
            // Second bow colour: the getter writes the text after the first slash, or an empty
            // element when there is none. On read the value is appended after the slash left by
            // KE_Farbe; for example, KE_Farbe red then Reidenfarbe blue gives red/ and then
            // red/blue.
            Rules.AddPropertySerializationRule("Reidenfarbe", 15, e => BowColorOuter(e),
                                                                 (s, e) =>
                                                                 {
                                                                     var language = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
                                                                     var bowColor = XElement.Parse(s);
                                                                     var languageAttribute = bowColor.Attribute(xLanguage);
                                                                     var lang = languageAttribute == null ? null : languageAttribute.Value;
                                                                     if (String.Compare(language, lang, true, CultureInfo.InvariantCulture) == 0
                                                                         && !String.IsNullOrWhiteSpace(bowColor.Value))
                                                                     {
                                                                         // When no first colour was applied, the result is
                                                                         // /blue, which keeps the value after the separator
                                                                         // so that a later split puts it back into
                                                                         // Reidenfarbe.
                                                                         if (String.IsNullOrWhiteSpace(((Medium)e).Article.BowColor))
                                                                         {
                                                                             ((Medium) e).Article.BowColor = "/" + bowColor.Value;
                                                                         }
                                                                         else
                                                                         {
                                                                             ((Medium) e).Article.BowColor += bowColor.Value;
                                                                         }
                                                                     }
                                                                 },
                                                                 SerializerType.Default | SerializerType.Complex | SerializerType.Localized);
            // Written as null and given an explicit null setter.
            Rules.AddPropertySerializationRule("KE_AusweisNummer", 16, e => null, null, SerializerType.SerializeFromEntity);
            // Multi-application ids 1 to 7 map to codes 0 to 6; an unknown id writes 4, and an
            // unknown code reads as 5, which in turn writes back as 4.
            Rules.AddPropertySerializationRule("KE_MultiApplication", 17, e => ConvertMultiApplicationIdToXml(((Medium)e).Article.MultiApplicationId),
                                                                                (s, e) => ((Medium)e).Article.MultiApplicationId = GetMultiApplicationIdFromXml(s));
            Rules.AddPropertySerializationRule("KE_MutationNr", 18, e => 0);
            // The auto-update flag is stored as ValidationActive; non-standard media write false
            // and have it skipped on read.
            Rules.AddPropertySerializationRule("KE_AutoUpdateDatumEndAktiv", 19, e => e is StandardUseElectronicMedium && ((StandardUseElectronicMedium)e).ValidationActive,
                                                                                (s, e) =>
                                                                                   {
                                                                                       if (e is StandardUseElectronicMedium)
                                                                                       {
                                                                                           ((StandardUseElectronicMedium) e).ValidationActive =
                                                                                               ParseBool(s);
                                                                                       }
                                                                                   });
            Rules.AddPropertySerializationRule("KE_CollectEvents", 20, e => false);
            Rules.AddPropertySerializationRule("KE_CollectBattStatus", 21, e => false);
            // Service function codes differ from ids: ids 1, 2, 3, 4, 5 and 6 write 0, 1, 2, 5, 7
            // and 8. Non-Medium entities write the code for id 1, which is 0.
            Rules.AddPropertySerializationRule("KE_ServiceFunction", 22, e => e is Medium ? SetServiceFunctionIdToXmlValue(((Medium) e).Article.ServiceFunctionId) : SetServiceFunctionIdToXmlValue(1),
                                                                          (s, e) => ((Medium)e).Article.ServiceFunctionId = GetServiceFunctionIdFromXmlValue(s));
            Rules.AddPropertySerializationRule("KE_UniqueID", 23, e => string.Empty);
            // The amount is parsed as a float in invariant culture and rounded up; for example,
            // 2.3 becomes 3, 2 stays 2, and -1.5 becomes -1. Non-Medium entities write 0.
            Rules.AddPropertySerializationRule("Menge", 25, e => (e as Medium == null) ? 0 : (e as Medium).Amount,
                                                                (s, entity) =>
                                                                    {
                                                                        var amount = float.Parse(s, CultureInfo.InvariantCulture);
                                                                        ((Medium) entity).Amount = (int) Math.Ceiling(amount);
                                                                    });
            // The setter replaces MediumCapacity with a new object holding only the block count
            // and the entity id, so OccupiedBlocks must be applied afterwards or its value is
            // lost; the getter dereferences MediumCapacity without a null check.
            Rules.AddPropertySerializationRule("BlocksCount", 26, e => (e as StandardUseElectronicMedium) == null ? 0 : (e as StandardUseElectronicMedium).MediumCapacity.BlockCount,
                                                                (s, e) =>
                                                                {
                                                                    if (e is StandardUseElectronicMedium)
                                                                        {
                                                                            ((StandardUseElectronicMedium) e).MediumCapacity =
                                                                                new MediumCapacity
                                                                                    {
                                                                                        Id = e.Id,
                                                                                        BlockCount = Int32.Parse(s)
                                                                                    };
                                                                        }
                                                                    });
            // Non-standard media write null here; the setter writes into the existing
            // MediumCapacity and throws if none has been assigned.
            Rules.AddPropertySerializationRule("OccupiedBlocks", 27, e => (e as StandardUseElectronicMedium) == null ? (int?)null : (e as StandardUseElectronicMedium).MediumCapacity.OccupiedBlocks,
                                                                (s, e) =>
                                                                    {
                                                                        if (e is StandardUseElectronicMedium)
                                                                        {
                                                                            ((StandardUseElectronicMedium) e).MediumCapacity.OccupiedBlocks
                                                                                = Int32.Parse(s);
                                                                        }
                                                                    });
            // Reader flag, component list, designation, chip ids and key order are written as
            // fixed 0 or empty-string placeholders.
            Rules.AddPropertySerializationRule("ZylinderLeser", 29, e => 0);
            Rules.AddPropertySerializationRule("SCListe", 30, e => 0);
            Rules.AddPropertySerializationRule("Bezeichnung", 31, e => string.Empty);
            Rules.AddPropertySerializationRule("LegicUID2", 33, e => string.Empty);
            Rules.AddPropertySerializationRule("MyfareID", 34, e => string.Empty);
            Rules.AddPropertySerializationRule("TransponderAWS", 35, e => string.Empty);
            Rules.AddPropertySerializationRule("ReserveID", 36, e => string.Empty);
            Rules.AddPropertySerializationRule("KM_KeyReihenfolge", 37, e => 0);
            // The getter throws InvalidCastException for anything other than a Medium. The setter
            // ignores such entities and creates an Article when none exists, so unlike the other
            // Article setters it works before KE_KeyTyp has run.
            Rules.AddPropertySerializationRule("KontaktChip", 40, e => e is Medium ? ConvertContactTechnologyToXml(((Medium) e).Article.ContactTechnologyId) : throw new InvalidCastException("Cannot cast to Medium."),
                                                                        (s, e) =>
                                                                        {
                                                                            if (e is Medium)
                                                                            {
                                                                                if ((e as Medium).Article == null)
                                                                                    (e as Medium).Article = new ManufacturedArticle();

                                                                                (e as Medium).Article.ContactTechnologyId = GetContactTechnologyIdFromXml(s);
                                                                            }
                                                                        });
            Rules.AddPropertySerializationRule("RFIDChip", 41, e => string.Empty);
            // Both directions use Article without a null check, and the setter throws on
            // non-integer text.
            Rules.AddPropertySerializationRule("RFIDGroesse", 42, e => (e as Medium).Article.ChipMemorySize,
                                                                    (s, e) =>
                                                                        {
                                                                            (e as Medium).Article.ChipMemorySize = Int32.Parse(s);
                                                                        });
            Rules.AddPropertySerializationRule("MediaZeitprofilName", 43, e => string.Empty);
            Rules.AddPropertySerializationRule("BPName", 44, e => string.Empty);
            // Depot is a complex element holding MediaDepotId and Place, and nothing is written
            // when DepotId is null. On read, a missing child leaves the matching property null,
            // while a non-integer id makes XmlConvert.ToInt32 throw.
            Rules.AddPropertySerializationRule("Depot", 46, e => e is Medium && (e as Medium).DepotId != null
                                                        ? new XElement(XDepot, new XElement(XDepotId, (e as Medium).DepotId), new XElement(XDepotPlace, (e as Medium).DepotPlace))
                                                        : null,
                                                        (s, e) =>
                                                        {
                                                            if (e is Medium)
                                                            {
                                                                // XElement.Parse throws XmlException if the text is
                                                                // not well-formed XML.
                                                                var element = XElement.Parse(s);
                                                                var place = element.Element(XDepotPlace);
                                                                (e as Medium).DepotPlace = place?.Value;
                                                                var id = element.Element(XDepotId);
                                                                (e as Medium).DepotId = id == null ? null : (int?)XmlConvert.ToInt32(id.Value);
                                                            }
                                                        },
                                                        SerializerType.Default | SerializerType.Complex);
            // Same layout as Depot, under OldDepot, for the previous depot id and place.
            Rules.AddPropertySerializationRule("OldDepot", 47, e => e is Medium && (e as Medium).OldDepotId != null
                                                        ? new XElement(XOldDepot, new XElement(XDepotId, (e as Medium).OldDepotId), new XElement(XDepotPlace, (e as Medium).OldDepotPlace))
                                                        : null,
                                                        (s, e) =>
                                                        {
                                                            if (e is Medium)
                                                            {
                                                                var element = XElement.Parse(s);
                                                                var place = element.Element(XDepotPlace);
                                                                (e as Medium).OldDepotPlace = place != null ? place.Value : null;
                                                                var id = element.Element(XDepotId);
                                                                (e as Medium).OldDepotId = id == null ? null : (int?)XmlConvert.ToInt32(id.Value);
                                                            }
                                                        },
                                                        SerializerType.Default | SerializerType.Complex);
            // Only FocusPlusElectronicMedium carries the auto-update distance; other media write
            // null and have it skipped on read.
            Rules.AddPropertySerializationRule("KE_AutoUpdateDistance", 49, e => (e as FocusPlusElectronicMedium)?.AutoUpdateDistance,
                                                        (s, e) =>
                                                        {
                                                            if (e is FocusPlusElectronicMedium)
                                                            {
                                                                (e as FocusPlusElectronicMedium).AutoUpdateDistance = Int32.Parse(s);
                                                            }
                                                        });
            // Writes the same DesignationId as KE_ID under a second name, which GetDesignationId
            // reads; a non-Medium entity throws here.
            Rules.AddPropertySerializationRule("DesignationId", 52, e => (e as Medium).DesignationId);
            // Validation expiry follows the date pattern above: it applies to
            // FocusPlusElectronicMedium only and writes the year-1 date when unset.
            Rules.AddPropertySerializationRule("ValidationExpiry", 54, e => e is FocusPlusElectronicMedium && (e as FocusPlusElectronicMedium).ValidationExpiry.HasValue 
                            ? ConvertDateToXml((e as FocusPlusElectronicMedium).ValidationExpiry.Value) : ConvertDateToXml(new DateTime(1,1,1)),
                (s, e) =>
                    {
                        if (e is FocusPlusElectronicMedium)
                        {
                            (e as FocusPlusElectronicMedium).ValidationExpiry = ParseDate(s);
                        }
                    });

            // Enumeration rules keyed by property name: MediumTypeId maps 1 to 3 onto codes 0 to
            // 2, and MediumManagementStatusId maps ids 1 to 6 onto the status names.
            Rules.AddEnumerationRule(PropertyHelper.GetPropertyName<Medium, int>(m => m.MediumTypeId), ConvertMediumTypeIdToXml, GetMediumTypeIdFromXml);
            Rules.AddEnumerationRule(PropertyHelper.GetPropertyName<Medium, int>(m => m.MediumManagementStatusId), ConvertManagementStatusToXml, GetManagementStatusIdFromXml);

            // Picks the concrete class before filling it: KE_KeyCode 0 gives MechanicalMedium,
            // int.MaxValue gives ForeignMedium, and any other value gives an electronic medium
            // chosen by service function. A missing KE_KeyCode makes the int cast throw. A missing
            // KE_ServiceFunction throws InvalidOperationException even for mechanical and foreign
            // media, because it is checked first.
            Rules.SetConstructorRule((xml) =>
                                          {
                                              var seaId = (int)xml.Element(XCode);
                                              var serviceFunctionElement = xml.Element(XServiceFunction);
                                              if (serviceFunctionElement == null)
                                                  throw new InvalidOperationException("unknown service function.");

                                              // Example: service function code 7 becomes id 5,
                                              // which CreateElectronicMedium turns into a
                                              // MutationMedium.
                                              var serviceFunctionId = GetServiceFunctionIdFromXmlValue(serviceFunctionElement.Value);

                                              Medium medium;

                                              // Mechanical and foreign media are tested before the
                                              // electronic branch, so their service function value
                                              // is read but does not affect the type.
                                              if (seaId == 0)
                                              {
                                                  medium = xml.DeserializeSeaEntity<MechanicalMedium>(Rules);
                                              }
                                              else if (seaId == int.MaxValue)
                                              {
                                                  medium = xml.DeserializeSeaEntity<ForeignMedium>(Rules);
                                              }
                                              else
                                              {
                                                  medium = CreateElectronicMedium(serviceFunctionId, xml);
                                              }

                                              // A status still at 0 after deserialization is
                                              // replaced by Depot, so every medium read here has a
                                              // status.
                                              if (medium.MediumManagementStatusId == 0)
                                                  medium.MediumManagementStatusId = MediaManagementStatus.Depot;

                                              return medium;
                                          });
        }

        /// <summary>
        /// Deserialization goes through Rules, and the constructor rule registered above decides
        /// which Medium subclass is created.
        /// </summary>
        public Medium ReadEntity(XElement element)
        {
            return element.DeserializeSeaAbstractEntity<Medium>(Rules);
        }

        /// <summary>
        /// Serializes under the Media element name, then stamps the entity id into the XIdx
        /// attribute.
        /// </summary>
        public XElement WriteEntity(Medium entity)
        {
            var element = entity.Serialize(xElementName, Rules);
            element.SetAttributeValue(XIdx, entity.Id);
            return element;
        }

        public override XName ElementName => xElementName;

        /// <summary>
        /// Returns null when the Depot element or its MediaDepotId child is missing, because
        /// converting a null element to int? yields null; a non-integer id throws FormatException.
        /// </summary>
        public int? GetDepotId(XElement element)
        {
            var depot = element.Element(XDepot);
            return depot != null ? (int?)depot.Element(XDepotId) : null;
        }

        /// <summary>
        /// Same lookup for the OldDepot element.
        /// </summary>
        public int? GetOldDepotId(XElement element)
        {
            var depot = element.Element(XOldDepot);
            return depot != null ? (int?)depot.Element(XDepotId) : null;
        }

        /// <summary>
        /// Reads KE_ID strictly: a missing element makes the int cast throw ArgumentNullException,
        /// and non-integer text throws FormatException.
        /// </summary>
        public int GetDesignationSeaId(XElement element)
        {
            return (int)element.Element(XDesignationSeaId);
        }

        /// <summary>
        /// Same strict read of the DesignationId element.
        /// </summary>
        public int GetDesignationId(XElement element)
        {
            return (int)element.Element(xDesignationId);
        }

        public string ReadMediumTimeProfileName(XElement element)
        {
            return this.GetChildElementValue(element, XTimeProfileName);
        }

        /// <summary>
        /// Maps the internal service function id to the electronic medium class: 1 FocusPlus, 2
        /// battery change, 3 removal, 4 initialization, 5 mutation, 6 free pass off. The id passed
        /// by the constructor rule is always 1 to 6, all of which are handled here.
        /// </summary>
        protected virtual ElectronicMediumBase CreateElectronicMedium(int serviceFunctionId, XElement xml)
        {
            switch (serviceFunctionId)
            {
                case 2:
                    return xml.DeserializeSeaEntity<BatteryChangeMedium>(Rules);
                case 4:
                    return xml.DeserializeSeaEntity<InitializationMedium>(Rules);
                case 5:
                    return xml.DeserializeSeaEntity<MutationMedium>(Rules);
                case 1:
                    return xml.DeserializeSeaEntity<FocusPlusElectronicMedium>(Rules);
                case 6:
                    return xml.DeserializeSeaEntity<FreePassOffMedium>(Rules);
                case 3:
                    return xml.DeserializeSeaEntity<RemovalMedium>(Rules);
                default:
                    throw new InvalidOperationException("unknown medium type.");
            }
        }

        /// <summary>
        /// Builds an article from raw child elements rather than through Rules; a missing
        /// RFIDGroesse element makes the int cast throw.
        /// </summary>
        [Obsolete]
        protected virtual ManufacturedArticle ReadManufacturedArticle(int serviceFunctionId, XElement element)
        {
            return new ManufacturedArticle
                        {
                            ServiceFunctionId = serviceFunctionId,
                            KeyTypeId = GetKeyTypeIdFromXml(GetChildElementValue(element, XKeyType)),
                            MultiApplicationId = GetMultiApplicationIdFromXml(GetChildElementValue(element, XMultiApplication)),
                            ChipMemorySize = (int)element.Element(XChipMemorySize)
                        };
        }

        /// <summary>
        /// Maps the XML service function code to the internal id: 1 gives 2, 2 gives 3, 5 gives 4,
        /// 7 gives 5, 8 gives 6, and 0, 3, 4, 6 or any other integer gives 1. Non-integer text
        /// throws FormatException. Because several codes fold into 1, a medium read with code 3
        /// writes back with code 0.
        /// </summary>
        private int GetServiceFunctionIdFromXmlValue(string xmlValue)
        {
            switch (XmlConvert.ToInt32(xmlValue))
            {
                case 0:
                case 3:
                case 4:
                case 6:
                    return 1;
                case 1:
                    return 2;
                case 2:
                    return 3;
                case 5:
                    return 4;
                case 7:
                    return 5;
                case 8:
                    return 6;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Inverse of GetServiceFunctionIdFromXmlValue for ids 1 to 6; any other id writes 0.
        /// </summary>
        private int SetServiceFunctionIdToXmlValue(int serviceFunctionId)
        {
            switch (serviceFunctionId)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 2;
                case 4:
                    return 5;
                case 5:
                    return 7;
                case 6:
                    return 8;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Codes 0 to 2 map to ids 1 to 3; any other integer reads as 1, and non-integer text
        /// throws.
        /// </summary>
        private int GetMediumTypeIdFromXml(string xmlValue)
        {
            switch (XmlConvert.ToInt32(xmlValue))
            {
                case 0:
                    return 1;
                case 1:
                    return 2;
                case 2:
                    return 3;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Ids 1 to 3 write 0 to 2 as text; any other id writes 0.
        /// </summary>
        private string ConvertMediumTypeIdToXml(int mediumTypeId)
        {
            switch (mediumTypeId)
            {
                case 1:
                    return "0";
                case 2:
                    return "1";
                case 3:
                    return "2";
                default:
                    return "0";
            }
        }

        /// <summary>
        /// Same shape as the medium type mapping: codes 0 to 2 give ids 1 to 3, and anything else
        /// gives 1.
        /// </summary>
        private int GetFunctionalStatusIdFromXml(string xmlValue)
        {
            switch (XmlConvert.ToInt32(xmlValue))
            {
                case 0:
                    return 1;
                case 1:
                    return 2;
                case 2:
                    return 3;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Never returns null despite the nullable return type; null and unknown ids write 0.
        /// </summary>
        private int? ConvertFunctionalStatusIdToXml(int? functionalStatusId)
        {
            switch (functionalStatusId)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Compares the raw string, so only exact text matches: 3 reads as 6, while 03 or a padded
        /// value falls to the default, also 6, and 01 reads as 6 rather than 2. Virtual, so a
        /// derived serializer can supply its own table.
        /// </summary>
        protected virtual int GetKeyTypeIdFromXml(string xmlValue)
        {
            switch (xmlValue)
            {
                case "0":
                    return 1;
                case "1":
                    return 2;
                case "2":
                    return 3;
                case "3":
                    return 6;
                case "4":
                    return 4;
                case "5":
                    return 5;
                default:
                    return 6;
            }
        }

        /// <summary>
        /// Inverse of GetKeyTypeIdFromXml; null or unmapped ids write 3, which reads back as 6.
        /// </summary>
        private int ConvertKeyTypeIdToXml(int? keyTypeId)
        {
            switch (keyTypeId)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 2;
                case 6:
                    return 3;
                case 4:
                    return 4;
                case 5:
                    return 5;
            }

            return 3;
        }

        /// <summary>
        /// Code n reads as id n+1 for codes 0 to 6; any other integer reads as 5, and non-integer
        /// text throws.
        /// </summary>
        private int GetMultiApplicationIdFromXml(string xmlValue)
        {
            switch (XmlConvert.ToInt32(xmlValue))
            {
                case 0:
                    return 1;
                case 1:
                    return 2;
                case 2:
                    return 3;
                case 3:
                    return 4;
                case 4:
                    return 5;
                case 5:
                    return 6;
                case 6:
                    return 7;
                default:
                    return 5;
            }
        }

        private int ConvertMultiApplicationIdToXml(int multiApplicationId)
        {
            switch (multiApplicationId)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 2;
                case 4:
                    return 3;
                case 5:
                    return 4;
                case 6:
                    return 5;
                case 7:
                    return 6;
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Ids 0 to 2 pass through unchanged; any other value writes 0.
        /// </summary>
        private int ConvertContactTechnologyToXml(int contactTechnology)
        {
            switch (contactTechnology)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Codes 0 to 2 pass through unchanged; any other integer reads as 0, and non-integer text
        /// throws.
        /// </summary>
        private int GetContactTechnologyIdFromXml(string xmlValue)
        {
            switch (XmlConvert.ToInt32(xmlValue))
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Internal, so other code in the assembly can produce the same status names; unknown ids
        /// write Delivered.
        /// </summary>
        internal string ConvertManagementStatusToXml(int managementStatusId)
        {
            switch (managementStatusId)
            {
                case 1:
                    return Delivered;
                case 2:
                    return Depot;
                case 3:
                    return HandedOver;
                case 4:
                    return Lost;
                case 5:
                    return Destroyed;
                case 6:
                    return Defect;
                default:
                    return Delivered;
            }
        }

        /// <summary>
        /// Case-sensitive match on the status names; null, unknown or differently cased text reads
        /// as 1, the id for Delivered.
        /// </summary>
        private int GetManagementStatusIdFromXml(string managementStatus)
        {
            switch (managementStatus)
            {
                case Delivered:
                    return 1;
                case Depot:
                    return 2;
                case HandedOver:
                    return 3;
                case Lost:
                    return 4;
                case Destroyed:
                    return 5;
                case Defect:
                    return 6;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Returns null when the entity is not a Medium or has no article or colour, so no KE_Farbe
        /// content is produced. The split stops at the first slash: red/blue gives red and blue,
        /// and red/blue/green gives red and blue/green. The first part is written here.
        /// </summary>
        private object BowColorLocal(IEntity<int> e)
        {
            var m = e as Medium;
            if (m == null || m.Article?.BowColor == null)
                return null;

            var sa = m.Article.BowColor.Split(new[] { '/' }, 2);
            var xa = new XElement(XBowColorFirst, sa.Length == 0 ? null : sa[0]);
            // Tags the element with the current culture's two-letter code, which the KE_Farbe
            // setter requires to match on import.
            xa.SetAttributeValue(xLanguage, CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            return xa;
        }

        /// <summary>
        /// Writes the second half of the same split; a colour such as red with no slash gives an
        /// element with no text, which the setter then skips as blank.
        /// </summary>
        private object BowColorOuter(IEntity<int> e)
        {
            var m = e as Medium;
            if (m == null || m.Article?.BowColor == null)
                return null;

            var sa = m.Article.BowColor.Split(new[] { '/' }, 2);
            var xa = new XElement(XBowColorSecond, sa.Length > 1 ? sa[1] : null);
            xa.SetAttributeValue(xLanguage, CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            return xa;
        }
    }
}
