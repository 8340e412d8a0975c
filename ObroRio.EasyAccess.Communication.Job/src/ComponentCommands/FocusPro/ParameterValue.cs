/*
 * ParameterValue groups reuse the same numbers, for example 0x01 is CylinderBehaviorClosed,
 * SignalizationVisual and ValidationOffline. Enum.ToString or Enum.Parse on a raw value can
 * therefore not tell the groups apart.
 */
namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.FocusPro
{
	public enum ParameterKind
	{
		LowBatteryBehavior = 0x00,
		SignalizationSchema = 0x05,
		ValidationMode = 0x0B
	}

	/// <summary>Parameter value enum
	/// </summary>
	public enum ParameterValue
	{
		// Cylinder behavior
		CylinderBehaviorUndefined = 0x00,
		CylinderBehaviorClosed = 0x01,
		CylinderBehaviorOpen = 0x02,

		// Signalization schema
		SignalizationDisabled = 0x00,
		SignalizationVisual = 0x01,
		SignalizationTone = 0x02,
		SignalizationAll = 0x03,

		// Validation mode
		ValidationRegular = 0x00,
		ValidationOffline = 0x01,
		ValidationIgnore = 0x02,
	}
}
