/*
 * Holds an optional cylinder code, set only through the constructor, for filtering electronic
 * components.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Filters
{
    public class ElectronicComponentFilter
    {
        public ElectronicComponentFilter(int? cylinderCode = null)
        {
            CylinderCode = cylinderCode;
        }

        public int? CylinderCode { get; private set; }
    }
}
