/*
 * Presents one electronic medium as a row in a jobs list. Every property reads straight through to
 * the wrapped medium each time it is accessed, so nothing is cached. The designation and person
 * fields yield null when the medium lacks that reference.
 */
using ObroRio.EasyAccess.Common.Core.Extensions;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    public class MediaFullJobsItemViewModel : ViewModelBase
    {
        public MediaFullJobsItemViewModel(StandardUseElectronicMedium medium)
        {
            Medium = medium;
        }

        public int Id => Medium.Id;

        public StandardUseElectronicMedium Medium { get; private set; }

        public int? MediaCode => Medium.MediumCode;

        public string DesignationCode => Medium.Designation?.Code;

        public string DesignationName => Medium.Designation?.Name;

        public string PersonFirstName => Medium.Person?.FirstName;

        public string PersonLastName => Medium.Person?.LastName;
    }
}
