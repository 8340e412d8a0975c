using System;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks
{
	/// <summary>
	/// Flags for base access profile block
	/// </summary>
	[Flags]
	public enum BaseProfileBlockFlags
	{
		/// <summary>General release of profile
		/// </summary>
		GeneralReleaseOfProfile = 1 << 0,

		/// <summary>Validation
		/// </summary>
		Validation = 1 << 1,

		/// <summary>Time zone function
		/// </summary>
		TimeZoneFunction = 1 << 2,

		/// <summary>Access by intervention
		/// </summary>
		AccessByIntervention = 1 << 3
	}
}
