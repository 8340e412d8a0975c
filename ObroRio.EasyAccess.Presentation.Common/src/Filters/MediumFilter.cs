/*
 * Holds an optional medium code, fixed at construction, for filtering media.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Filters
{
    public class MediumFilter
    {
        public MediumFilter(int? mediumCode = null)
        {
            MediumCode = mediumCode;
        }

        public int? MediumCode { get; private set; }
    }
}
