/*
 * Pairs a boolean with a display caption, both set only in the constructor; the device detail view
 * model builds a true and a false entry as choices.
 */
namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
    public class FunctionalStatusActiveItem
    {
        #region Public properties

        public bool Value { get; private set; }
        public string Name { get; private set; }

        #endregion

        #region Constructor

        public FunctionalStatusActiveItem(bool value, string name)
        {
            Value = value;
            Name = name;
        }

        #endregion
    }
}
