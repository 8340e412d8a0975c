using System.Windows.Input;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Localization.Model.Medium;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model;
using ReadModel = ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using Person = ObroRio.EasyAccess.Data.Model.People.Person;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class PersonItem : ViewModelBase, IClickableId
    {
        private SafeRelayCommand idLinkClickedCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonItem" /> class.
        /// </summary>
        /// <param name="person">The person.</param>
        public PersonItem(Person person)
        {
            Person = person;
        }

        /// <summary>
        /// Gets the person.
        /// </summary>
        public Person Person { get; }

        /// <summary>
        /// Gets the person unique Id.
        /// </summary>
        public int Id
        {
            get { return Person.Id; }
        }

        /// <summary>
        /// Gets the first name of the person.
        /// </summary>
        public string FirstName
        {
            get { return Person.FirstName; }
        }

        /// <summary>
        /// Gets the last name of the person.
        /// </summary>
        public string LastName
        {
            get { return Person.LastName; }
        }

        /// <summary>
        /// Gets the Complete name of the person.
        /// </summary>
        public string CompleteName
        {
            // The last name comes first. For example, first name Anna and last name Berg give
            // "Berg Anna".
            get { return $"{Person.LastName} {Person.FirstName}"; }
        }

        /// <summary>
        /// Gets the personal identifier.
        /// </summary>
        public string PersonalId
        {
            get { return Person.PersonalId; }
        }

        /// <summary>
        /// Gets the person function.
        /// </summary>
        public string Function
        {
            get { return Person.Function; }
        }

        /// <summary>
        /// Gets the person group name.
        /// </summary>
        public string GroupName
        {
            // A person without a group gives null.
            get { return Person.Group?.Name; }
        }

        /// <summary>
        /// <see cref="IClickableId.IdLinkClicked" />
        /// </summary>
        public ICommand IdLinkClicked
        {
            // The command is created once. It is disabled for Id 0.
            get { return idLinkClickedCommand ?? (idLinkClickedCommand = new SafeRelayCommand(OnIdLinkClicked, () => Id != 0)); }
        }

        private void OnIdLinkClicked()
        {
            // The people grid is opened with this person focused, by its Id.
            MessengerInstance.Send(new OpenViewWithFocusMessage("PeopleGrid", Id));
        }
    }
}
