/*
 * Declares a read of one medium by id; the out keyword makes the interface covariant in TMedium.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    public interface IDuplicationTemplateMediumQuery<out TMedium> where TMedium : ElectronicMedium
    {
        TMedium GetDuplicationTemplateMedium(int id);
    }
}
