/*
 * Wraps one person status entity as an editable grid row whose Name and Description read and write
 * the entity directly. Each setter ignores an unchanged value, otherwise stores it on the entity,
 * validates that property and raises change notification. The base class is given the manager's
 * status manipulator, and the constructor fills a map from view-model property names to entity
 * property names.
 */
namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Data.Model.People;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    /// <summary>
    /// View model for the <see cref="PersonStatus"/> entity.
    /// </summary>
    public class PersonStatusViewModel : CreateEntityViewModel<PersonStatus>
    {
        private readonly IPeopleManager peopleManager;

        private readonly IUiServicesFacade uiServices;
        
        /// <summary>
        /// Holds one entry each for Name and Description, keyed by the view-model property name
        /// with the entity property name as the value.
        /// </summary>
        private readonly IDictionary<string, string> viewModelToModelPropertyNamesMap = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonStatusViewModel"/> class.
        /// </summary>
        /// <param name="peopleManager">The person status manipulation service.</param>
        /// <param name="unitOfWork">An instance of the <see cref="IUnitOfWorkService"/> interface.</param>
        /// <param name="uiServicesFacade">An instance of the <see cref="IUiServicesFacade"/> interface.</param>
        public PersonStatusViewModel(
            IPeopleManager peopleManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServicesFacade)
            : base(peopleManager.PersonStatusManipulator, unitOfWork, uiServicesFacade, null)
        {
            this.peopleManager = peopleManager;
            this.uiServices = uiServicesFacade;
            this.InitializePropertyMapperForValidation();
        }

        /// <summary>
        /// Gets or sets the Person status name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.Entity.Name;
            }

            set
            {
                // Returning early on an equal value skips both validation and the change
                // notification, so re-entering the same text in a cell raises nothing.
                if (this.Entity.Name == value)
                {
                    return;
                }

                // The entity is updated before validation runs, so a value that fails validation
                // still stays on the entity; Validate gets both the view-model property and the
                // matching entity property.
                this.Entity.Name = value;
                this.Validate(() => this.Name, p => p.Name);

                this.RaisePropertyChanged(() => this.Name);
            }
        }

        /// <summary>
        /// Gets or sets the Person status description.
        /// </summary>
        public string Description
        {
            get
            {
                return this.Entity.Description;
            }

            set
            {
                if (this.Entity.Description == value)
                {
                    return;
                }

                this.Entity.Description = value;
                this.Validate(() => this.Description, p => p.Description);

                this.RaisePropertyChanged(() => this.Description);
            }
        }

        private void InitializePropertyMapperForValidation()
        {
            // Clearing first stops the Add calls from throwing on duplicate keys if this runs
            // again, since Dictionary.Add rejects a key that already exists.
            this.viewModelToModelPropertyNamesMap.Clear();
            
            this.viewModelToModelPropertyNamesMap.Add(
                                                      this.GetPropertyName(() => this.Name),
                                                      this.GetPropertyName(() => this.Entity.Name));

            this.viewModelToModelPropertyNamesMap.Add(
                                                      this.GetPropertyName(() => this.Description),
                                                      this.GetPropertyName(() => this.Entity.Description));
        }
    }
}
