/*
 * Supplies fixed entry point icon dimensions, a height of 60 and a width of 35.
 */
namespace ObroRio.EasyAccess.Presentation.Visualization
{
    public static class ViewPropertyValues
    {

        public static double EntryPointIconHeight
        {
            get { return 60; }
        }

        public static double EntryPointIconWidth
        {
            get { return 35; }
        }
    }
}
