using System;
using System.Collections.ObjectModel;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;

using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;


namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles
{
	/// <summary>
	/// Read and write a <see cref="FocusProMediumTimeProfile"/> or <see cref="StandardAndFocusMediumTimeProfile"/>.
	/// </summary>
	public class MediumFocusProTimeProfileXmlSerializer : FocusProTimeProfileXmlSerializer, IMediumFocusProTimeProfileXmlSerializer
	{
		/// <summary>
		/// the xml element name.
		/// </summary>
		private readonly System.Xml.Linq.XName xElementName = System.Xml.Linq.XName.Get("FocusProMediaTimeProfile", Namespace);

		/// <summary>
		/// Gets the xml element name for a Medium.
		/// </summary>
		public override System.Xml.Linq.XName ElementName
		{
			get { return xElementName; }
		}

		/// <summary>
		/// the xml element name.
		/// </summary>
		private readonly System.Xml.Linq.XName xCollectionElementName = System.Xml.Linq.XName.Get("FocusProMediaTimeProfiles", Namespace);

		/// <summary>
		/// Gets the xml element name for a Medium collection.
		/// </summary>
		public override System.Xml.Linq.XName CollectionElementName
		{
			get { return xCollectionElementName; }
		}

		/// <summary>
		/// Creates the time profile.
		/// </summary>
		/// <returns>A created Time Profile.</returns>
		protected override Data.Model.TimeProfiles.TimeProfile CreateTimeProfile()
		{
			Data.Model.TimeProfiles.TimeProfile timeProfile;

			// Standard and Focus share one profile type; every other philosophy, including an
			// unset one, gets the FocusPro type.
			if (this.ActivePhilosophy == Philosophy.Standard || this.ActivePhilosophy == Philosophy.Focus)
			{
				// Standard and Standard&Focus philosophies have time profiles which have the same max time zone count
				timeProfile = new StandardAndFocusMediumTimeProfile();
			}
			else
			{
				timeProfile = new FocusProMediumTimeProfile();
			}

			// ReadEntity adds zones straight into this collection, so it has to exist and start
			// empty.
			timeProfile.TimeZones = new Collection<TimeZone>();

			return timeProfile;
		}
	}
}
