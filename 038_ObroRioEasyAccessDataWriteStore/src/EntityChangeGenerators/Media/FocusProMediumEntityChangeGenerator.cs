using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
	/// <summary>
	/// Audit generator for the medium line that also records position changes and assigned access
	/// profiles.
	/// </summary>
	public class FocusProMediumEntityChangeGenerator : MediumEntityChangeGenerator, IFocusProMediumEntityChangeGenerator
	{
		public FocusProMediumEntityChangeGenerator()
		{
			var mediumEntityChangeCreator = new MediumEntityChangeCreator();
			// A single creator instance serves position, set and name changes, all keyed on the
			// medium.
			EntityChangeCreators.Add(ChangeType.MediumPosition, mediumEntityChangeCreator);
			EntityChangeCreators.Add(ChangeType.MediumSetAssigned, mediumEntityChangeCreator);
			EntityChangeCreators.Add(ChangeType.MediumName, mediumEntityChangeCreator);
			EntityChangeCreators.Add(ChangeType.MediumAccessProfileAssigned, new MediumAccessProfilesEntityChangeCreator());
			EntityChangeCreators.Add(ChangeType.MediumAllowedComponent, new ComponentDeniedDeniedMediaEntityChangeCreator());
		}
	}
}
