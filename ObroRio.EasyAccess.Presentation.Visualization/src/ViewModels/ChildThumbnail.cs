/*
 * Holds one thumbnail entry for binding: a hierarchy id, a name and raw image bytes. Each setter
 * stores its value and raises a property-changed notification through ViewModelBase.
 */
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    public class ChildThumbnail : ViewModelBase
    {
        private byte[] image;

        private string name;

        private int hierarchyId;

        public int HierarchyId
        {
            get
            {
                return hierarchyId;
            }
            set
            {
                hierarchyId = value;
                RaisePropertyChanged(() => HierarchyId);
            }
        }

        public byte[] Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                RaisePropertyChanged(() => Image);
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Computed from Image on each read rather than stored. It is true whenever Image holds an
        /// array, even an empty one.
        /// </summary>
        public bool IsThumbnailVisible
        {
            get { return Image != null; }
        }
    }
}
