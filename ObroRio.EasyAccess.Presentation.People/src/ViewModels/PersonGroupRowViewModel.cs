/*
 * Grid row wrapper for a person group. Each column property reads from and writes to the current
 * PersonGroupViewModel, so edits made in the grid go through that view model's validation and
 * change notification.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using ObroRio.EasyAccess.Common.Core.Attributes;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Messages;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    public class PersonGroupRowViewModel : GridRowViewModelBase<PersonGroupViewModel,PersonGroup>
    {
        public string Name
        {
            get{ return CurrentViewModel.Name; }
            // The setter relies on PersonGroupViewModel.Name to skip unchanged values and to run
            // validation.
            set { CurrentViewModel.Name = value; }
        }

        public string Description
        {
            get { return CurrentViewModel.Description; }
            set { CurrentViewModel.Description = value; }
        }

        [NoRaisePropertyChangeOnValidate]
        public ObservableCollection<PersonViewModel> People
        {
            // Passes through the group's member list, which is null while the row's details are
            // collapsed.
            get { return CurrentViewModel.People; }
            set { CurrentViewModel.People = value; }
        }

        public PersonGroupRowViewModel(IEditingScopeProvider scopeProvider)
            : base(scopeProvider)
        {
        }

        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();
            // When editing begins, after the base handling, a BlockNavigation message with IsBlock
            // set is broadcast to the rest of the application.
            MessengerInstance.Send(new BlockNavigation() { IsBlock = true });
        }
    }
}
