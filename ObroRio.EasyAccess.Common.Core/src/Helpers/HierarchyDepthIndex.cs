/*
 * Fixes the zero-based depth positions of a four-level hierarchy, from property at 0 to tenant
 * company at 3.
 */
namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    public static class HierarchyDepthIndex
    {
        public const int PropertyName = 0;
        public const int BuildingName = 1;
        public const int FloorName = 2;
        public const int TenantCompany = 3;
    }
}
