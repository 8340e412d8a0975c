/*
 * Holds a numeric id and a localization key code. Name resolves the key code against the
 * planning-type EnumNames resources.
 */
using ObroRio.EasyAccess.Common.Localization.Model.LockingPlans.PlanningType;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels
{
    public class PlanningTypeViewModel : ViewModelBase
    {
        private string locKeyCode;

        public PlanningTypeViewModel(int id, string locKeyCode)
        {
            // A null key is rejected here, so Name never localizes a null key.
            if (locKeyCode == null)
            {
                throw new ArgumentNullException(nameof(locKeyCode));
            }

            this.locKeyCode = locKeyCode;

            Id = id;
        }

        public int Id { get; private set; }

        /// <summary>
        /// This is computed on every read and not cached.
        /// </summary>
        public string Name => LocalizeKeyCode(locKeyCode, EnumNames.ResourceManager);
    }
}
