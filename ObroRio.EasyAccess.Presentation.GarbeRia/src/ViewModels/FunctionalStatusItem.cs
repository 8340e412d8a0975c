/*
 * Pairs an integer id with a display name, both assigned only in the constructor, and derives from
 * the shared view model base, unlike the boolean-valued active item.
 */
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
    public class FunctionalStatusItem : ViewModelBase
    {
        #region Public properties

        public int Id { get; private set; }
        public string Name { get; private set; }

        #endregion

        #region Constructor

        public FunctionalStatusItem(int id, string name)
        {
            Id = id;
            Name = name;
        }

        #endregion
    }
}
