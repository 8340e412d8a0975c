/*
 * Counts total and occupied blocks; StandardUseElectronicMedium points here through
 * MediumCapacityId.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
    public class MediumCapacity : IMediumCapacity
    {
        public int Id { get; set; }

        public int BlockCount { get; set; }

        public int OccupiedBlocks { get; set; }
    }
}
