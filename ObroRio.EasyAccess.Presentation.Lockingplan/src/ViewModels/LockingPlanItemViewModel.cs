/*
 * Read-only list item over a Lockingplan entity that shows its name and its number, with an "F"
 * prefix when the entity is not imported, so a foreign plan numbered 42 reads "F42".
 */
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels
{
    public class LockingPlanItemViewModel : EntityViewModel<Data.Model.LockingPlans.Lockingplan>
    {
        public string Name
        {
            get { return Entity.Name; }
        }

        public string Number
        {
            get { var newNumber = Entity.Imported ? string.Empty : "F";
                return string.Format("{0}{1}", newNumber, Entity.LockingplanNumber); }
        }
    }
}
