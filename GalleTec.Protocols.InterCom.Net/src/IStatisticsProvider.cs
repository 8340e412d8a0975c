/*
 * Generic contract for objects that return a statistics object of type T.
 */
namespace GalleTec.Protocols.InterCom.Net
{
    public interface IStatisticsProvider<T>
    {
        T GetStatistics();
    }
}
