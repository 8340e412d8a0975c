/*
 * Standard-medium read model: the base medium plus its time profile and key type ids.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Standard
{
    public class StandardMedium : ElectronicMedium, ITimeProfileMedium, IKeyTypeMedium
    { 
        public int? TimeProfileId { get; set; }
        public int? KeyTypeId { get; set; }
    }
}
