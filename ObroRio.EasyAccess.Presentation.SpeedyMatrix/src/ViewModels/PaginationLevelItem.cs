/*
 * List item that pairs a numeric pagination level id with a localization key. Its display name is
 * looked up from the pagination level resource manager each time Name is read.
 */
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;

namespace ObroRio.EasyAccess.Presentation.SpeedyMatrix.ViewModels
{
    public class PaginationLevelItem : ViewModelBase
    {
        private string locKeyCode;

        public PaginationLevelItem(int id, string locKeyCode)
        {
            // A null key is rejected here, so Name always has a key to look up.
            if (locKeyCode == null) throw new ArgumentNullException("locKeyCode");
            this.locKeyCode = locKeyCode;
            this.Id = id;
        }

        public int Id { get; private set; }

        public string Name
        {
            // Resolved on every read rather than cached.
            get { return LocalizeKeyCode(locKeyCode, ObroRio.EasyAccess.Common.Localization.Model.Matrix.PaginationLevel.EnumNames.ResourceManager); }
        }
    }
}
