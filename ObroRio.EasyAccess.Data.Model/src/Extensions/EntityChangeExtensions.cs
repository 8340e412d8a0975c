/*
 * Classifies a change by its ChangeTypeId using inclusive range checks. Ids 719 through 724 match
 * the first test and ids 701 through 706 match the second.
 */
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.Model.Extensions
{
	public static class EntityChangeExtensions
    {
        public static bool IsUiuDeviceComponentCylinderCodeChange(this IChange entity)
        {
            return entity.ChangeTypeId >= 719 && entity.ChangeTypeId <= 724;
        }

        public static bool IsUiuDeviceComponentStatusChange(this IChange entity)
        {
            return entity.ChangeTypeId >= 701 && entity.ChangeTypeId <= 706;
        }
    }
}
