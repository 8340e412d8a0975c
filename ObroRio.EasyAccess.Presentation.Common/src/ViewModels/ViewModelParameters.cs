/*
 * Holds two settable flags, OwnsUnitOfWork and IsInMassEdit, both false by default.
 */
using ObroRio.EasyAccess.Data.DataLayer;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class ViewModelParameters
    {
        public bool OwnsUnitOfWork { get; set; }
        public bool IsInMassEdit { get; set; }
    }
}
