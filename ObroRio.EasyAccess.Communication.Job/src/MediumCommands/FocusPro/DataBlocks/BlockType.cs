/*
 * Eight consecutive FocusPro data block type codes, read through IBlock.BlockType; 0x03 and 0x07
 * are reserved.
 */
namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks
{
	/// <summary>
	/// Block type enumeration
	/// </summary>
	public enum BlockType
	{
		NullTerminating = 0x00,
		Deleted = 0x01,
		BaseAccessProfile = 0x02,
		Reserved = 0x03,
		TimeZones = 0x04,
		DoorGroups = 0x05,
		SpecialPermissions = 0x06,
		Reserved2 = 0x07
	}
}
