/*
 * Lists the origins a locking plan can come from; GarveDexAccess is 0, so default(SourceType) is
 * GarveDexAccess.
 */
namespace ObroRio.EasyAccess.Data.Model.LockingPlans
{
    public enum SourceType
    {
        GarveDexAccess = 0,
        Navision = 1,
        Adk = 2,
        ExWorks = 3,
        Export = 4,
        ImportSeam4 = 5,
        ImportSeam5 = 6,
        SeaIs = 7,
        Sxf = 8
    }
}
