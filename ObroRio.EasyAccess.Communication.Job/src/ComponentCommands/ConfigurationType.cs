/*
 * Configuration modes of a component, numbered consecutively from 0x00 to 0x03.
 */
namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
	/// <summary>Configuration type
	/// </summary>
	public enum ConfigurationType
	{
		Normal = 0x00,
		Online = 0x01,
		Remote = 0x02,
		Offline = 0x03
	}
}
