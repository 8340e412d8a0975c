/*
 * Reads and writes User entities as User elements field by field, without the rule-based
 * extensions the other serializers use. WriteEntity emits one child per property plus an optional
 * Phone block and an UnblockedLockingPlans list. ReadEntity reads the scalar fields and Phone back
 * but not the locking plan list, whose element names are exposed through UnblockedLockingPlansName
 * and LockingPlanIdName. Role ids pass through a private mapping in both directions, and
 * ReadImportId takes the Id element as the import key.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.Security;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Users
{
	public class UserXmlSerializer : EntityXmlSerializer, IUserXmlSerializer
	{
		private readonly XName xElementName = XName.Get("User", Namespace);
		private readonly XName xCanSeeLogs = XName.Get("CanSeeLogs", Namespace);
		private readonly XName xCanSeeTransactions = XName.Get("CanSeeTransactions", Namespace);
		private readonly XName xDescription = XName.Get("Description", Namespace);
		private readonly XName xEmail = XName.Get("Email", Namespace);
		private readonly XName xFirstName = XName.Get("FirstName", Namespace);
		private readonly XName xHasAllLockingplanPermission = XName.Get("HasAllLockingplanPermission", Namespace);
		private readonly XName xId = XName.Get("Id", Namespace);
		private readonly XName xIsActive = XName.Get("IsActive", Namespace);
		private readonly XName xIsPasswordResetOn = XName.Get("IsPasswordResetOn", Namespace);
		private readonly XName xLastName = XName.Get("LastName", Namespace);
		private readonly XName xLogin = XName.Get("Login", Namespace);
		private readonly XName xPassword = XName.Get("Password", Namespace);
		private readonly XName xRoleId = XName.Get("RoleId", Namespace);
		private readonly XName xSalt = XName.Get("Salt", Namespace);
		private readonly XName xUnblockedLockingPlans = XName.Get("UnblockedLockingPlans", Namespace);
		private readonly XName xLockingPlanNumber = XName.Get("LockingPlanNumber", Namespace);
		private readonly XName xPhone = XName.Get("Phone", Namespace);
		private readonly XName xFax = XName.Get("Fax", Namespace);
		private readonly XName xHome = XName.Get("Home", Namespace);
		private readonly XName xMobile = XName.Get("Mobile", Namespace);
		private readonly XName xWork = XName.Get("Work", Namespace);

		public override XName ElementName { get { return xElementName; } }
		/// <summary>
		/// Names of the wrapper element and of each locking plan number child that WriteEntity
		/// produces.
		/// </summary>
		public XName UnblockedLockingPlansName { get { return xUnblockedLockingPlans; } }
		public XName LockingPlanIdName { get { return xLockingPlanNumber; } }

		public User ReadEntity(XElement element)
		{
			// Boolean and Id casts throw if their element is missing or malformed. Text fields are
			// cut to their storage lengths, e.g. a 300-character description keeps 256. A missing
			// Phone element gives an empty PhoneInfo.
			var user = new User
			{
				CanSeeLogs = (bool)element.Element(xCanSeeLogs),
				CanSeeTransactions = (bool)element.Element(xCanSeeTransactions),
				Description = GetChildElementValue(element, xDescription, 256),
				Email = GetChildElementValue(element, xEmail, 128),
				FirstName = GetChildElementValue(element, xFirstName, 64),
				HasAllLockingPlanPermission = (bool)element.Element(xHasAllLockingplanPermission),
				Id = (int)element.Element(xId),
				IsActive = (bool)element.Element(xIsActive),
				IsPasswordResetOn = (bool)element.Element(xIsPasswordResetOn),
				LastName = GetChildElementValue(element, xLastName, 64),
				Login = GetChildElementValue(element, xLogin, 64),
				Password = GetChildElementValue(element, xPassword, 64),
				Phone = element.Element(xPhone) == null ? new PhoneInfo() : ReadPhoneInfoFromXml(element.Element(xPhone)),
				RoleId = GetRoleIdFromXmlValue(GetChildElementValue(element, xRoleId)),
				Salt = GetChildElementValue(element, xSalt, 64),
			};
			return user;
		}

		public XElement WriteEntity(User entity)
		{
			// Null string properties become empty elements, since LINQ to XML ignores null
			// content, so a null Description reads back as an empty string rather than null.
			// Booleans are written as true or false, which the casts in ReadEntity accept.
			var result = new XElement(xElementName);
			result.Add(new XElement(xCanSeeLogs, entity.CanSeeLogs));
			result.Add(new XElement(xCanSeeTransactions, entity.CanSeeTransactions));
			result.Add(new XElement(xDescription, entity.Description));
			result.Add(new XElement(xEmail, entity.Email));
			result.Add(new XElement(xFirstName, entity.FirstName));
			result.Add(new XElement(xHasAllLockingplanPermission, entity.HasAllLockingPlanPermission));
			result.Add(new XElement(xId, entity.Id));
			result.Add(new XElement(xIsActive, entity.IsActive));
			result.Add(new XElement(xIsPasswordResetOn, entity.IsPasswordResetOn));
			result.Add(new XElement(xLastName, entity.LastName));
			result.Add(new XElement(xLogin, entity.Login));
			result.Add(new XElement(xPassword, entity.Password));
			// Phone is left out when null, and ReadEntity reads it back as an empty PhoneInfo.
			if (entity.Phone != null)
				result.Add(WritePhoneInfoToXml(entity.Phone));
			// Written as the XML role number from SetRoleIdToXmlValue, e.g. role id 3 becomes 2.
			result.Add(new XElement(xRoleId, SetRoleIdToXmlValue(entity.RoleId)));
			result.Add(new XElement(xSalt, entity.Salt));
			// The wrapper is added only when at least one plan exists; each plan writes one
			// LockingPlanNumber child holding its number.
			if (entity.UnblockedLockingPlans.Any())
			{
				var unblockedLockingPlans = new XElement(xUnblockedLockingPlans);
				foreach (var unblockedLockingPlan in entity.UnblockedLockingPlans)
				{
					unblockedLockingPlans.Add(new XElement(xLockingPlanNumber, unblockedLockingPlan.LockingplanNumber));
				}
				result.Add(unblockedLockingPlans);
			}
			return result;
		}

		/// <summary>
		/// Unlike the base GetImportId, which reads the idx attribute, this uses the Id child
		/// element; a missing element gives 0, and non-integer text makes int.Parse throw.
		/// </summary>
		public int ReadImportId(XElement element)
		{
			var idElement = element.Element(xId);
			return idElement == null ? 0 : int.Parse(idElement.Value);
		}

		private PhoneInfo ReadPhoneInfoFromXml(XElement element)
		{
			// Missing children give null; present ones are cut to 24 characters.
			return new PhoneInfo
			{
				Fax = GetChildElementValue(element, xFax, 24),
				Home = GetChildElementValue(element, xHome, 24),
				Mobile = GetChildElementValue(element, xMobile, 24),
				Work = GetChildElementValue(element, xWork, 24)
			};
		}

		private XElement WritePhoneInfoToXml(PhoneInfo phoneInfo)
		{
			var result = new XElement(xPhone);
			result.Add(new XElement(xFax, phoneInfo.Fax));
			result.Add(new XElement(xHome, phoneInfo.Home));
			result.Add(new XElement(xMobile, phoneInfo.Mobile));
			result.Add(new XElement(xWork, phoneInfo.Work));
			return result;
		}

		// The mapping is different since the xml export represents the Roles as an enumeration
		private int GetRoleIdFromXmlValue(string xmlValue)
		{
			// XmlConvert.ToInt32 throws on missing or non-integer text. XML 0..4 map to role ids
			// 1..5 and other integers to 1, e.g. 2 reads as 3.
			switch (XmlConvert.ToInt32(xmlValue))
			{
				case 0: return 1;
				case 1: return 2;
				case 2: return 3;
				case 3: return 4;
				case 4: return 5;
				default: return 1;
			}
		}

		private int SetRoleIdToXmlValue(int roleId)
		{
			// Inverse mapping: ids 1..5 write 0..4, and any other id writes 0, which reads back as
			// role 1.
			switch (roleId)
			{
				case 1: return 0;
				case 2: return 1;
				case 3: return 2;
				case 4: return 3;
				case 5: return 4;
				default: return 0;
			}
		}
	}
}
