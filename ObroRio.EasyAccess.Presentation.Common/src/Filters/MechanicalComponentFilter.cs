/*
 * Holds an optional cylinder number, set only through the constructor, for filtering mechanical
 * components.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Filters
{
    public class MechanicalComponentFilter
    {
        public MechanicalComponentFilter(int? cylinderNumber = null)
        {
            CylinderNumber = cylinderNumber;
        }

        public int? CylinderNumber { get; private set; }
    }
}
