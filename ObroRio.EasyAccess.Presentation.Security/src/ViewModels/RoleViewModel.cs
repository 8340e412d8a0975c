/*
 * Wraps a role as an id plus a localization key, and works out the displayed name from that key on
 * each read of Name.
 */
using System;
using ObroRio.EasyAccess.Common.Localization.Model.Security.Role;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;


namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
    public class RoleViewModel : ViewModelBase
    {
        private readonly String locKeyCode;

        public RoleViewModel(int id, String locKeyCode)
        {
            // Null is rejected here so that Name always has a key to localize.
            if (locKeyCode == null) throw new ArgumentNullException("locKeyCode");

            this.locKeyCode = locKeyCode;

            this.Id = id;
        }

        public int Id { get; private set; }

        public string Name
        {
            get
            {
                return this.LocalizeKeyCode(this.locKeyCode, EnumNames.ResourceManager);
            }
        }
    }
}
