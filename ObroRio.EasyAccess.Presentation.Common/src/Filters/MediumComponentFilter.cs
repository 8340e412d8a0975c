/*
 * Holds an optional medium code and an optional cylinder code, both fixed at construction, for
 * filtering medium components.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Filters
{
    public class MediumComponentFilter
    {
        public MediumComponentFilter(int? mediumCode = null, int? cylinderCode = null)
        {
            MediumCode = mediumCode;
            CylinderCode = cylinderCode;
        }

        public int? MediumCode { get; }
        public int? CylinderCode { get; }
    }
}
