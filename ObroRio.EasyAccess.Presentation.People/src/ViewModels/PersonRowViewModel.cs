/*
 * Grid row wrapper for a person. It exposes the person's fields as bindable columns, and most of
 * them read from and write to the current PersonViewModel, so grid edits reach that view model's
 * setters. CompleteName is the only read-only column and is built from the entity on each read.
 * Starting an edit broadcasts a navigation block in the same way as the person group row.
 */
using ObroRio.EasyAccess.Common.Core.Attributes;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using System.Collections.ObjectModel;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    public class PersonRowViewModel : GridRowViewModelBase<PersonViewModel, Person>
    {
        public string CompleteName
        {
            // Joins first and last name with a single space, so "X" and "Y" give "X Y". A null
            // part is formatted as empty, so a missing last name leaves a trailing space. The
            // property has no setter, and no change notification for it is raised here.
            get { return string.Format("{0} {1}", Entity.FirstName, Entity.LastName); }
        }

        public string FirstName
        {
            get { return CurrentViewModel.FirstName; }
            // Writes go to the person view model, so validation and notification happen there
            // rather than in this row.
            set { CurrentViewModel.FirstName = value; }
        }

        public string LastName
        {
            get { return Entity.LastName; }
            set { CurrentViewModel.LastName = value; }
        }

        public string Function
        {
            get { return CurrentViewModel.Function; }
            set { CurrentViewModel.Function = value; }
        }

        public string PersonalId
        {
            get { return Entity.PersonalId; }
            set { CurrentViewModel.PersonalId = value; }
        }

        public string PersonGroup
        {
            // Exposes the group as its display name string, matching the name-only PersonGroups
            // list of the detail dialog.
            get { return CurrentViewModel.PersonGroup; }
            set { CurrentViewModel.PersonGroup = value; }
        }

        public string PersonStatus
        {
            get { return CurrentViewModel.PersonStatus; }
            set { CurrentViewModel.PersonStatus = value; }
        }

        public string Email
        {
            get { return CurrentViewModel.Email; }
            set { CurrentViewModel.Email = value; }
        }

        public string Free1
        {
            get { return CurrentViewModel.Free1; }
            set { CurrentViewModel.Free1 = value; }
        }

        public string Free2
        {
            get { return CurrentViewModel.Free2; }
            set { CurrentViewModel.Free2 = value; }
        }

        public string PhoneHome
        {
            get { return CurrentViewModel.PhoneHome; }
            set { CurrentViewModel.PhoneHome = value; }
        }

        public string PhoneWork
        {
            get { return CurrentViewModel.PhoneWork; }
            set { CurrentViewModel.PhoneWork = value; }
        }

        public string PhoneMobile
        {
            get { return CurrentViewModel.PhoneMobile; }
            set { CurrentViewModel.PhoneMobile = value; }
        }

        public string PhoneFax
        {
            get { return CurrentViewModel.PhoneFax; }
            set { CurrentViewModel.PhoneFax = value; }
        }

        public string Street1
        {
            get { return CurrentViewModel.Street1; }
            set { CurrentViewModel.Street1 = value; }
        }

        public string Street2
        {
            get { return CurrentViewModel.Street2; }
            set { CurrentViewModel.Street2 = value; }
        }

        public string Zip
        {
            get { return CurrentViewModel.Zip; }
            set { CurrentViewModel.Zip = value; }
        }

        public string City
        {
            get { return CurrentViewModel.City; }
            set { CurrentViewModel.City = value; }
        }

        public string Country
        {
            get { return CurrentViewModel.Country; }
            set { CurrentViewModel.Country = value; }
        }

        /// <summary>
        /// Passes through the same array reference that the person view model holds, without
        /// copying it.
        /// </summary>
        public byte[] FullPicture
        {
            get { return CurrentViewModel.FullPicture; }
            set { CurrentViewModel.FullPicture = value; }
        }

        public ObservableCollection<MediumItemWithLazyLoad> Media
        {
            get { return CurrentViewModel.Media; }
            // Replaces the person view model's media collection with the one that is assigned.
            set { CurrentViewModel.Media = value; }
        }

        /// <summary>
        /// The scope provider is only handed to the base row class.
        /// </summary>
        public PersonRowViewModel(IEditingScopeProvider scopeProvider)
            : base(scopeProvider)
        {
        }

        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();
            // When editing begins, after the base handling, a BlockNavigation message with IsBlock
            // set is sent, the same as for person group rows.
            MessengerInstance.Send(new BlockNavigation() { IsBlock = true });
        }
    }
}
