/*
 * Converts a Lockingplan to and from a LockingPlan element whose children hold the plan number,
 * the owner and partner addresses, retention settings and several flags. Planning type and
 * mechanical system are stored as lowercase text codes. Paired private methods map these codes to
 * and from nullable ids, where a null id means "foreign" and the actual value sits in the
 * ForeignPlanType or ForeignSystem child. The philosophy is stored one lower than its id. Writing
 * also stamps export attributes on the root, including the login given to SetCurrentUser, so that
 * call belongs before WriteEntity.
 */
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using System;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.LockingPlans
{
	public class LockingPlanXmlSerializer : EntityXmlSerializer, ILockingPlanXmlSerializer, IMainEntityXmlSerializer<Lockingplan>, IEntityXmlSerializer
	{
		internal readonly XName XLockingPlan = XName.Get("LockingPlan", "http://www.sea.ch/EasyAccess");

		/// <summary>
		/// Unlike the child names, this attribute name has no namespace. It matches the attribute
		/// that SetXmlHeader writes and that ReadEntity parses.
		/// </summary>
		private readonly XName xSourceType = XName.Get("SourceType");

		internal readonly XName XNumber = XName.Get("No", "http://www.sea.ch/EasyAccess");

		internal readonly XName XLockingPlanType = XName.Get("Planungsart", "http://www.sea.ch/EasyAccess");

		internal readonly XName XCompanyCode = XName.Get("ST_AnlageFirmenCode", "http://www.sea.ch/EasyAccess");

		/// <summary>
		/// This field shares its name with the XName type, and the fully qualified
		/// System.Xml.Linq.XName.Get calls name the type explicitly.
		/// </summary>
		internal readonly XName XName = System.Xml.Linq.XName.Get("ST_AnlageName", "http://www.sea.ch/EasyAccess");

		internal readonly XName XStreet = System.Xml.Linq.XName.Get("ST_AnlageStrasse", "http://www.sea.ch/EasyAccess");

		internal readonly XName XZip = System.Xml.Linq.XName.Get("ST_AnlagePLZ", "http://www.sea.ch/EasyAccess");

		internal readonly XName XCity = System.Xml.Linq.XName.Get("ST_AnlageOrt", "http://www.sea.ch/EasyAccess");

		internal readonly XName XCountry = XName.Get("ST_Country", "http://www.sea.ch/EasyAccess");

		internal readonly XName XSystem = XName.Get("System", "http://www.sea.ch/EasyAccess");

		internal readonly XName XCreatedBy = System.Xml.Linq.XName.Get("ST_ErstellerName", "http://www.sea.ch/EasyAccess");

		internal readonly XName XCreatedOn = System.Xml.Linq.XName.Get("ST_ErstellerDatum", "http://www.sea.ch/EasyAccess");

		internal readonly XName XPhilosophy = XName.Get("ST_AnlagenPhilosophie", "http://www.sea.ch/EasyAccess");

		internal readonly XName XVinet = XName.Get("ST_Vinet", "http://www.sea.ch/EasyAccess");

		internal readonly XName XDescription = System.Xml.Linq.XName.Get("PlanungscodeBeschreibung", "http://www.sea.ch/EasyAccess");

		internal readonly XName XPartnerNr = System.Xml.Linq.XName.Get("Erstdebitornr", "http://www.sea.ch/EasyAccess");

		internal readonly XName XPartnerName = System.Xml.Linq.XName.Get("ErstdebitorName", "http://www.sea.ch/EasyAccess");

		internal readonly XName XPartnerName2 = System.Xml.Linq.XName.Get("ErstdebitorName2", "http://www.sea.ch/EasyAccess");

		internal readonly XName XPartnerStreet = System.Xml.Linq.XName.Get("ErstdebitorAddress", "http://www.sea.ch/EasyAccess");

		internal readonly XName XPartnerStreet2 = System.Xml.Linq.XName.Get("ErstdebitorAddress2", "http://www.sea.ch/EasyAccess");

		internal readonly XName XPartnerZip = System.Xml.Linq.XName.Get("ErstdebitorPLZ", "http://www.sea.ch/EasyAccess");

		internal readonly XName XPartnerCity = System.Xml.Linq.XName.Get("ErstdebitorOrt", "http://www.sea.ch/EasyAccess");

		internal readonly XName XNote = System.Xml.Linq.XName.Get("Note", "http://www.sea.ch/EasyAccess");

		internal readonly XName XEventConservationTimeEnabled = XName.Get("TransactionConservationTimeEnabled", "http://www.sea.ch/EasyAccess");

		internal readonly XName XEventConservationTime = XName.Get("TransactionConservationTime", "http://www.sea.ch/EasyAccess");

		internal readonly XName XJobConservationTimeEnabled = XName.Get("JobConservationTimeEnabled", "http://www.sea.ch/EasyAccess");

		internal readonly XName XJobConservationTime = XName.Get("JobConservationTime", "http://www.sea.ch/EasyAccess");

		internal readonly XName XFourEyesRuleEnabled = XName.Get("FourEyesRuleEnabled", "http://www.sea.ch/EasyAccess");

		internal readonly XName XFourEyesRuleForTransaction = XName.Get("FourEyesRuleForTransaction", "http://www.sea.ch/EasyAccess");

		internal readonly XName XDemoPlan = XName.Get("DemoPlan", "http://www.sea.ch/EasyAccess");

		internal readonly XName XImported = XName.Get("Imported", "http://www.sea.ch/EasyAccess");

		private readonly XName xForeignPlanType = XName.Get("ForeignPlanType", "http://www.sea.ch/EasyAccess");

		private readonly XName xForeignMechanicalSystem = XName.Get("ForeignSystem", "http://www.sea.ch/EasyAccess");

		/// <summary>
		/// These codes are lowercase because the Get mapping methods lowercase their input before
		/// matching. The Set methods emit the same lowercase literals, so written files read back.
		/// </summary>
		private const string SeriesPlan = "seriesplan";

		private const string RoomPlan = "raumplan";

		private const string ConceptPlan = "konzeptplan";

		private const string Sea2 = "sea-2";

		private const string Sea3 = "sea-3";

		private const string Foreign = "foreign";

		/// <summary>
		/// The login set by SetCurrentUser, stamped into the ExportedBy attribute. If it is null,
		/// SetAttributeValue removes the attribute instead of writing it.
		/// </summary>
		private string currentUser;

		public override XName ElementName => this.XLockingPlan;

		public Lockingplan ReadEntity(XElement element)
		{
			// SourceType is parsed by enum name from the unqualified attribute. A missing
			// attribute fails on .Value, and an unknown name makes Enum.Parse throw
			// ArgumentException. Planning type, system and philosophy text is fetched with -1 as
			// the size argument and converted by the private mapping methods.
			Lockingplan lockingplan = new Lockingplan
			{
				LockingplanNumber = base.GetChildElementValue(element, this.XNumber, 64),
				SourceType = (SourceType)Enum.Parse(typeof(SourceType), element.Attribute(this.xSourceType).Value),
				PlanningTypeId = this.GetPlaningTypeId(base.GetChildElementValue(element, this.XLockingPlanType, -1)),
				SystemId = this.GetMechanicalSystemId(base.GetChildElementValue(element, this.XSystem, -1)),
				PhilosophyId = this.GetPhilosophyId(base.GetChildElementValue(element, this.XPhilosophy, -1))
			};
			// A company code that yields no integer becomes 0.
			int? nullableInt = GetNullableInt(element.Element(this.XCompanyCode));
			lockingplan.CompanyCode = ( nullableInt.HasValue ? nullableInt.Value : 0);
			lockingplan.Name = base.GetChildElementValue(element, this.XName, 30);
			lockingplan.Address.Street = base.GetChildElementValue(element, this.XStreet, 128);
			lockingplan.Address.Zip = base.GetChildElementValue(element, this.XZip, 32);
			lockingplan.Address.City = base.GetChildElementValue(element, this.XCity, 128);
			lockingplan.CreatedBy = base.GetChildElementValue(element, this.XCreatedBy, 50);
			// The creation date is read as raw text and converted by ParseDate. WriteEntity
			// produces that text with ConvertDateToXml.
			lockingplan.Created = ParseDate(base.GetChildElementValue(element, this.XCreatedOn, -1));
			lockingplan.PlanningDescription = base.GetChildElementValue(element, this.XDescription, 50);
			lockingplan.PartnerAddress.Name = base.GetChildElementValue(element, this.XPartnerName, 30);
			lockingplan.PartnerAddress.Name2 = base.GetChildElementValue(element, this.XPartnerName2, 30);
			lockingplan.PartnerAddress.Street = base.GetChildElementValue(element, this.XPartnerStreet, 128);
			lockingplan.PartnerAddress.Street2 = base.GetChildElementValue(element, this.XPartnerStreet2, 128);
			lockingplan.PartnerAddress.Zip = base.GetChildElementValue(element, this.XPartnerZip, 32);
			lockingplan.PartnerAddress.City = base.GetChildElementValue(element, this.XPartnerCity, 128);
			// Vinet uses a direct bool cast, so this child must be present and hold a valid
			// boolean.
			lockingplan.Vinet = (bool)element.Element(this.XVinet);
			lockingplan.Note = base.GetChildElementValue(element, this.XNote, 500);
			// The partner number child feeds PartnerPhone.Work, and WriteEntity writes
			// PartnerPhone.Work back to the same child.
			lockingplan.PartnerPhone.Work = base.GetChildElementValue(element, this.XPartnerNr, 24);
			lockingplan.EventsConservationTimeEnabled = GetBool(element.Element(this.XEventConservationTimeEnabled));
			// A missing or non-numeric retention period falls back to 90. For example, an absent
			// TransactionConservationTime gives EventsConservationTime = 90, while
			// <TransactionConservationTime>30</TransactionConservationTime> gives 30.
			int? eventsConservationTime = GetNullableInt(base.GetChildElementValue(element, this.XEventConservationTime, -1));
			lockingplan.EventsConservationTime = (eventsConservationTime.HasValue ? eventsConservationTime.Value : 90);
			lockingplan.JobsConservationTimeEnabled = GetBool(element.Element(this.XJobConservationTimeEnabled));
			int? jobsConservationTime = GetNullableInt(base.GetChildElementValue(element, this.XJobConservationTime, -1));
			lockingplan.JobsConservationTime = (jobsConservationTime.HasValue ? jobsConservationTime.Value : 90);
			// Of these four flags, only Imported is given true as the second argument of
			// GetBoolChecked. The other three are given false.
			lockingplan.FourEyesRuleEnabled = GetBoolChecked(element.Element(this.XFourEyesRuleEnabled), false);
			lockingplan.FourEyesRuleForTransaction = GetBoolChecked(element.Element(this.XFourEyesRuleForTransaction), false);
			lockingplan.IsDemoPlan = GetBoolChecked(element.Element(this.XDemoPlan), false);
			lockingplan.Imported = GetBoolChecked(element.Element(this.XImported), true);
			// The foreign children are read unconditionally, although WriteEntity emits them only
			// when the matching id is null.
			lockingplan.ForeignPlanningType = base.GetChildElementValue(element, this.xForeignPlanType, 50);
			lockingplan.ForeignSystem = base.GetChildElementValue(element, this.xForeignMechanicalSystem, 50);
			// Country is read last, matching its position as the last child written.
			lockingplan.Address.Country = base.GetChildElementValue(element, this.XCountry, 128);
			return lockingplan;
		}

		public XElement WriteEntity(Lockingplan entity)
		{
			// SetXmlHeader runs first so the export attributes sit on the root before any children
			// are added.
			XElement xElement = new XElement(this.ElementName);
			this.SetXmlHeader(xElement);
			xElement.Add(new XElement(this.XNumber, entity.LockingplanNumber));
			xElement.Add(new XElement(this.XLockingPlanType, this.SetPlaningTypeId(entity.PlanningTypeId)));
			xElement.Add(new XElement(this.XCompanyCode, entity.CompanyCode));
			xElement.Add(new XElement(this.XName, entity.Name));
			xElement.Add(new XElement(this.XStreet, entity.Address.Street));
			xElement.Add(new XElement(this.XZip, entity.Address.Zip));
			xElement.Add(new XElement(this.XCity, entity.Address.City));
			xElement.Add(new XElement(this.XSystem, this.SetMechanicalSystemId(entity.SystemId)));
			xElement.Add(new XElement(this.XCreatedBy, entity.CreatedBy));
			// A null Created value is written as the current time, so re-reading such a file
			// yields the export time instead of null.
			xElement.Add(new XElement(this.XCreatedOn, (!entity.Created.HasValue) ? base.ConvertDateToXml(DateTime.Now) : base.ConvertDateToXml(entity.Created.Value)));
			xElement.Add(new XElement(this.XPhilosophy, this.ConvertPhilosophyIdToXml(entity.PhilosophyId)));
			xElement.Add(new XElement(this.XVinet, entity.Vinet));
			xElement.Add(new XElement(this.XDescription, entity.PlanningDescription));
			xElement.Add(new XElement(this.XPartnerNr, entity.PartnerPhone.Work));
			// Partner address fields fall back to empty strings when PartnerAddress is null.
			xElement.Add(new XElement(this.XPartnerName, (string)((entity.PartnerAddress != null) ? entity.PartnerAddress.Name : string.Empty)));
			xElement.Add(new XElement(this.XPartnerName2, (string)((entity.PartnerAddress != null) ? entity.PartnerAddress.Name2 : string.Empty)));
			xElement.Add(new XElement(this.XPartnerStreet, (string)((entity.PartnerAddress != null) ? entity.PartnerAddress.Street : string.Empty)));
			xElement.Add(new XElement(this.XPartnerStreet2, (string)((entity.PartnerAddress != null) ? entity.PartnerAddress.Street2 : string.Empty)));
			xElement.Add(new XElement(this.XPartnerZip, (string)((entity.PartnerAddress != null) ? entity.PartnerAddress.Zip : string.Empty)));
			xElement.Add(new XElement(this.XPartnerCity, (string)((entity.PartnerAddress != null) ? entity.PartnerAddress.City : string.Empty)));
			// Note is omitted when empty, so ReadEntity must cope with the element being absent.
			if (!string.IsNullOrEmpty(entity.Note))
			{
				xElement.Add(new XElement(this.XNote, entity.Note));
			}
			xElement.Add(new XElement(this.XEventConservationTimeEnabled, entity.EventsConservationTimeEnabled));
			xElement.Add(new XElement(this.XEventConservationTime, entity.EventsConservationTime));
			xElement.Add(new XElement(this.XJobConservationTimeEnabled, entity.JobsConservationTimeEnabled));
			xElement.Add(new XElement(this.XJobConservationTime, entity.JobsConservationTime));
			xElement.Add(new XElement(this.XFourEyesRuleEnabled, entity.FourEyesRuleEnabled));
			xElement.Add(new XElement(this.XFourEyesRuleForTransaction, entity.FourEyesRuleForTransaction));
			xElement.Add(new XElement(this.XDemoPlan, entity.IsDemoPlan));
			xElement.Add(new XElement(this.XImported, entity.Imported));
			// A null PlanningTypeId is written as the code "foreign" and also adds a
			// ForeignPlanType child carrying the free-text type. The system below follows the same
			// pattern.
			if (!entity.PlanningTypeId.HasValue)
			{
				xElement.Add(new XElement(this.xForeignPlanType, entity.ForeignPlanningType));
			}
			if (!entity.SystemId.HasValue)
			{
				xElement.Add(new XElement(this.xForeignMechanicalSystem, entity.ForeignSystem));
			}
			xElement.Add(new XElement(this.XCountry, entity.Address.Country));
			return xElement;
		}

		public void SetCurrentUser(string currentUserLogin)
		{
			this.currentUser = currentUserLogin;
		}

		private void SetXmlHeader(XElement lockingPlan)
		{
			// Date and time come from two separate clock reads, Today and Now. SourceType is
			// always the GarveDexAccess name; SetAttributeValue writes it via ToString, so
			// ReadEntity's Enum.Parse accepts it on re-import.
			lockingPlan.SetAttributeValue("ExportedDate", DateTime.Today.ToString("yyMMdd"));
			lockingPlan.SetAttributeValue("ExportedTime", DateTime.Now.ToString("HHmmss"));
			lockingPlan.SetAttributeValue(this.xSourceType, SourceType.GarveDexAccess);
			lockingPlan.SetAttributeValue("FileFormatVersion", "1.0");
			lockingPlan.SetAttributeValue("ExportedBy", this.currentUser);
			lockingPlan.SetAttributeValue("ExportedVersion", ObroRio.EasyAccess.Common.Core.Helpers.SeaSystemInfo.GetApplicationVersion());
		}

		/// <summary>
		/// Matching ignores case through ToLower. For example, "RaumPlan" maps to 1, "SeriesPlan"
		/// to 3 and "Foreign" to null. Any other text throws ArgumentOutOfRangeException.
		/// </summary>
		private int? GetPlaningTypeId(string planningType)
		{
			switch (planningType.ToLower())
			{
			case SeriesPlan:
				return 3;
			case RoomPlan:
				return 1;
			case ConceptPlan:
				return 2;
			case Foreign:
				return null;
			default:
				throw new ArgumentOutOfRangeException("planningType");
			}
		}

		/// <summary>
		/// This is the inverse of GetPlaningTypeId. Ids 1 to 3 map to their codes and null maps to
		/// "foreign". Any other id, such as 4, falls out of the switch and throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private string SetPlaningTypeId(int? planningTypeId)
		{
			if (planningTypeId.HasValue)
			{
				switch (planningTypeId.GetValueOrDefault())
				{
				case 3:
					return "seriesplan";
				case 1:
					return "raumplan";
				case 2:
					return "konzeptplan";
				}
			}
			else
			{
				if (!planningTypeId.HasValue)
				{
					return "foreign";
				}
			}
			throw new ArgumentOutOfRangeException("planningTypeId");
		}

		/// <summary>
		/// Matching ignores case. For example, "SEA-3" maps to 2 and "foreign" maps to null.
		/// Unknown codes throw ArgumentOutOfRangeException.
		/// </summary>
		private int? GetMechanicalSystemId(string system)
		{
			switch (system.ToLower())
			{
			case Sea2:
				return 1;
			case Sea3:
				return 2;
			case Foreign:
				return null;
			default:
				throw new ArgumentOutOfRangeException("system");
			}
		}

		/// <summary>
		/// This is the inverse of GetMechanicalSystemId. Ids 1 and 2 map to "sea-2" and "sea-3",
		/// null maps to "foreign", and any other id throws.
		/// </summary>
		private string SetMechanicalSystemId(int? mechanicalSystemId)
		{
			if (mechanicalSystemId.HasValue)
			{
				switch (mechanicalSystemId.GetValueOrDefault())
				{
				case 1:
					return "sea-2";
				case 2:
					return "sea-3";
				}
			}
			else
			{
				if (!mechanicalSystemId.HasValue)
				{
					return "foreign";
				}
			}
			throw new ArgumentOutOfRangeException("mechanicalSystemId");
		}

		/// <summary>
		/// Stored values are shifted up by one. For example, "2" gives id 3. Text that does not
		/// parse leaves TryParse's 0 unchanged, so it gives id 0.
		/// </summary>
		private int GetPhilosophyId(string philosophy)
		{
			int result = default(int);
			if (int.TryParse(philosophy, out result))
			{
				result++;
			}
			return result;
		}

		/// <summary>
		/// Reverses GetPhilosophyId's shift, so id 3 is written as 2. An id of 0 from unparseable
		/// input is written as -1.
		/// </summary>
		private int ConvertPhilosophyIdToXml(int philosophyId)
		{
			return philosophyId - 1;
		}
	}
}
