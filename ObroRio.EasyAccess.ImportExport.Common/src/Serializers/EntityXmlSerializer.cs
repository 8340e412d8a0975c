/*
 * Base class for the import/export XML serializers, giving subclasses protected helpers that turn
 * child element text and attributes into typed values and back. Dates use the fixed yyyy-MM-dd
 * form, date-times use the invariant culture, and times of day use a compact HHmm or Hmm form. The
 * only state is a set of readonly names and the earliest supported date.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers
{
	public abstract class EntityXmlSerializer : IEntityXmlSerializer
	{
		public abstract XName ElementName { get; }

		protected const String Namespace = "http://www.vendor.example/EasyAccess";
		private readonly XName xEntityId = XName.Get("EntityId", Namespace);
		private readonly XName xLanguage = XName.Get("language");
		private readonly XName xIdx = XName.Get("idx");
		private readonly DateTime minSupportedDate = new DateTime(2000, 1, 1);

		protected XName XIdx { get { return xIdx; } }

		protected string GetChildElementValue(XElement rootElement, XName childElementName, Int32 maxLength = -1)
		{
			var element = rootElement.Element(childElementName);
			if (element == null) return null;
			// A maxLength of zero or less means no cap; longer text is cut to its first maxLength
			// characters.
			if (maxLength <= 0 || element.Value.Length <= maxLength) return element.Value;
			return element.Value.Substring(0, maxLength);
		}

		protected string GetChildElementValueForCurrentLanguage(XElement rootElement, XName childElementName, Int32 maxLength = -1)
		{
			var cultureInfo = Thread.CurrentThread.CurrentCulture;
			// Takes the one element whose language attribute matches the parent culture name
			// ignoring case, e.g. de under de-CH, else the first element of that name; two
			// matching elements make SingleOrDefault throw.
			var element = rootElement.Elements(childElementName).SingleOrDefault(el => el.Attribute(xLanguage) != null && el.Attribute(xLanguage).Value.Equals(cultureInfo.Parent.Name, StringComparison.OrdinalIgnoreCase)) ??
				rootElement.Element(childElementName);
			if (element == null) return null;
			if (maxLength <= 0 || element.Value.Length <= maxLength) return element.Value;
			return element.Value.Substring(0, maxLength);
		}

		protected DateTime? ParseDate(string xmlValue)
		{
			if (String.IsNullOrWhiteSpace(xmlValue)) return null;
			// Other formats throw in ParseExact. Dates before 2000-01-01 are raised to it, while
			// DateTime.MinValue gives null.
			var date = DateTime.ParseExact(xmlValue, "yyyy-MM-dd", CultureInfo.InvariantCulture);
			return date > DateTime.MinValue ? (date < minSupportedDate ? minSupportedDate : date) : (DateTime?)null;
		}

		protected string ConvertDateToXml(DateTime date)
		{
			return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		protected DateTime? ParseDateTime(string xmlValue)
		{
			if (String.IsNullOrWhiteSpace(xmlValue)) return null;
			return DateTime.Parse(xmlValue, CultureInfo.InvariantCulture);
		}

		protected string ConvertDateTimeToXml(DateTime dateTime)
		{
			// MinValue stands for no value and gives null; otherwise the invariant pattern
			// MM/dd/yyyy HH:mm:ss is written, which ParseDateTime reads back.
			return dateTime == DateTime.MinValue ? null : dateTime.ToString(CultureInfo.InvariantCulture);
		}

		protected int? GetNullableInt(XElement value)
		{
			return value == null || String.IsNullOrWhiteSpace(value.Value) ? (int?)null : Convert.ToInt32(value.Value);
		}

		protected int? GetNullableInt(string value)
		{
			return String.IsNullOrWhiteSpace(value) ? (int?)null : Convert.ToInt32(value);
		}

		protected bool GetBool(XElement element)
		{
			return element != null && (Boolean)element;
		}

		protected bool GetBoolChecked(XElement element, bool returnedValue = false)
		{
			if (element == null) return returnedValue;
			bool b;
			// returnedValue applies only to a missing element; text that Boolean.TryParse rejects,
			// such as 1, gives false.
			return Boolean.TryParse(element.Value, out b) && b;
		}

		public virtual int GetImportId(XElement element, bool mandatory = true)
		{
			var attribute = element.Attribute(xIdx);
			if (attribute != null)
				return (int)attribute;
			if (mandatory)
				throw new ArgumentException();
			return 0;
		}

		protected bool ParseBool(string value)
		{
			int intValue;
			// Integer text means true only for 1; other text must be True or False in any case, or
			// Boolean.Parse throws.
			return int.TryParse(value, out intValue) ? intValue == 1 : Boolean.Parse(value);
		}

		protected TimeRange ReadTimeRange(XElement element, XName startName, XName endName)
		{
			var start = ParseTimeSpan(GetChildElementValue(element, startName));
			var end = ParseTimeSpan(GetChildElementValue(element, endName));
			return new TimeRange { StartTime = start, EndTime = end };
		}

		internal virtual TimeSpan ParseTimeSpan(string time)
		{
			// Four characters split as HHmm and other lengths as Hmm, so 0830 and 830 both give
			// 8:30; null input throws.
			var hourPart = Int32.Parse(time.Substring(0, time.Length == 4 ? 2 : 1));
			var minutePart = Int32.Parse(time.Substring(time.Length == 4 ? 2 : 1));
			var result = new TimeSpan(hourPart, minutePart, 0);
			if (TimeSpan.Compare(result, new TimeSpan(1, 0, 0, 0)) == 0)
				return TimeRange.MaximumTime; //exception hardcoded if Time 24:00 is used 
			return result;
		}
	}
}
