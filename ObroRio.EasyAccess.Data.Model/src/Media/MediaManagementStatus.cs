/*
 * Fixed code-table ids for media management states, from Delivered at 1 to Defect at 6.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class MediaManagementStatus : LocalizationKeyCodeTable
	{
		public const int Delivered = 1;

		public const int Depot = 2;

		public const int HandedOver = 3;

		public const int Lost = 4;

		public const int Destroyed = 5;

		public const int Defect = 6;
	}
}
