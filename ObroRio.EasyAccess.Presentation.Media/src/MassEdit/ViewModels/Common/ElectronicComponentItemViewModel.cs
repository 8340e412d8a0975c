/*
 * Read-only row wrapper around an ElectronicComponent. It turns up to three hierarchy levels into
 * Property, Building and Floor, counting from the deepest level that is set.
 */
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    public class ElectronicComponentItemViewModel : ViewModelBase
    {
        private readonly ElectronicComponent entity;

        public int Id
        {
            get { return entity.Id; }
        }

        public int CylinderCode
        {
            get { return entity.CylinderCode; }
        }

        public string DoorNumber
        {
            get { return entity.DoorNumber; }
        }

        public string RoomName
        {
            get { return entity.RoomName; }
        }

        public string Property
        {
            // The deepest set level wins. Levels A, B and C give Property C, Building B and Floor
            // A. Levels A and B give Property B, Building A and no floor. Only A gives Property A
            // and nothing else.
            get { return entity.HierarchyLevel3 ?? entity.HierarchyLevel2 ?? entity.HierarchyLevel1; }
        }

        public string Building
        {
            get
            {
                if (entity.HierarchyLevel3 != null)
                {
                    return entity.HierarchyLevel2;
                }
                return entity.HierarchyLevel2 != null ? entity.HierarchyLevel1 : null;
            }
        }

        public string Floor
        {
            get { return entity.HierarchyLevel3 != null && entity.HierarchyLevel2 != null ? entity.HierarchyLevel1 : null; }
        }

        public ElectronicComponentItemViewModel(ElectronicComponent component)
        {
            entity = component;
        }
    }
}
