/*
 * Configures the Focus Pro medium generator by registering creators only; generation itself is
 * inherited from MediumEntityChangeGenerator. Three medium settings share one
 * MediumEntityChangeCreator, access profiles get their own creator, and denied media go through
 * the component creator. Unlike the focus generator, it adds no allowed-components pass.
 */
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
	public class FocusProMediumEntityChangeGenerator : MediumEntityChangeGenerator, IFocusProMediumEntityChangeGenerator
	{
		public FocusProMediumEntityChangeGenerator()
		{
			var mediumEntityChangeCreator = new MediumEntityChangeCreator();
			EntityChangeCreators.Add(ChangeType.Medium_CollectBatteryStatus, mediumEntityChangeCreator);
			EntityChangeCreators.Add(ChangeType.Medium_AutoUpdateDateActive, mediumEntityChangeCreator);
			EntityChangeCreators.Add(ChangeType.Medium_AutoUpdateDistance, mediumEntityChangeCreator);
			EntityChangeCreators.Add(ChangeType.Medium_AccessProfiles, new MediumAccessProfilesEntityChangeCreator());
			EntityChangeCreators.Add(ChangeType.Component_DeniedMedia, new ComponentDeniedDeniedMediaEntityChangeCreator());
		}
	}
}
