/*
 * Wraps a Designation model for the reorder screen. Name, Code and Id are read straight through,
 * while SequentialNumber is an editable copy taken at construction, so reordering never writes to
 * the model. IsSequentialNumberChanged compares that copy with the model's number, which lets the
 * saver send only moved entries.
 */
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    public class DesignationViewModel : ViewModelBase
    {
        private readonly Designation designation;
        private int sequentialNumber;
        public DesignationViewModel(Designation designation)
        {
            this.designation = designation;
            this.SequentialNumber = this.designation.SequentialNumber;
        }

        public string Name => this.designation.Name;
        public string Code => this.designation.Code;
        public int SequentialNumber
        {
            get => this.sequentialNumber;
            set => this.Set(() => this.SequentialNumber, ref this.sequentialNumber, value);
        }

        public int Id => this.designation.Id;
        public bool IsSequentialNumberChanged()
        {
            // True only when the copy differs from the model. Swapping an entry there and back
            // again makes it unchanged.
            return !(this.SequentialNumber == this.designation.SequentialNumber);
        }
    }
}
