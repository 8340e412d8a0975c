/*
 * A base for view models that edit a TEntity. Validation messages are kept in ErrorStack and
 * exposed through IDataErrorInfo for binding. Validate clears the stack, runs the validator over
 * the whole Entity, stores property errors under view-model property names and entity-level errors
 * in the stack, then calls the OnValidate hook and reports whether the stack is empty. The
 * protected expression overload checks one model property and stores its messages under a
 * view-model property's key.
 */
namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model;

    using System;
    using System.ComponentModel;
    using System.Linq;

    public abstract class EntityValidatingViewModel<TEntity> : EntityViewModel<TEntity>, IExtendedValidatingViewModel
        where TEntity : class, IEntity<int>
    {
        private readonly IEntityValidator<TEntity, int> validator;

        protected readonly ValidationErrorMessageStack ErrorStack = new ValidationErrorMessageStack();

        protected EntityValidatingViewModel(IEntityValidator<TEntity, int> validator)
        {
            if (validator == null)
            {
                throw new ArgumentNullException(nameof(validator));
            }

            this.validator = validator;
            this.ErrorStack = new ValidationErrorMessageStack();
        }

        /// <summary>
        /// Runs after entity validation has filled the cleared stack, so overrides can add or
        /// replace messages before Validate reads IsEmpty.
        /// </summary>
        protected virtual void OnValidate()
        {
        }

        private void ValidateEntity()
        {
            // With no entity, nothing is added, so Validate reports valid unless OnValidate adds
            // errors.
            if (Entity == null)
            {
                return;
            }

            ValidationResult<TEntity> entityValidationResult = this.validator.Validate(Entity);
            // Example: two errors on "Name" become one group, joined by a newline into one message
            // stored under the mapped view-model name.
            foreach (IGrouping<string, string> propValidationError in
                entityValidationResult.PropertyValidationErrors.GroupBy(ve => ve.PropertyName, ve => ve.ErrorMessage))
            {
                var viewModelName = this.GetViewModelPropertyForModelProperty(propValidationError.Key);
                var message = string.Join(Environment.NewLine, propValidationError);
                // Set replaces rather than appends, so if two model properties map to the same
                // view-model name, the later group's message wins.
                SetValidationMessage(viewModelName, message);
            }

            foreach (var entityValidationError in entityValidationResult.EntityValidationErrors)
            {
                this.ErrorStack.EntityValidationErrors.Add(entityValidationError);
            }

            RaisePropertyChanged("ValidateProperties");
        }

        public virtual bool Validate()
        {
            ErrorStack.Clear();

            ValidateEntity();

            OnValidate();

            // Entity-level errors count too, so this can be false even when every property message
            // is empty.
            return ErrorStack.IsEmpty;
        }

        /// <summary>
        /// Reads the stack as it stands without validating again; it reflects the last Validate
        /// call and any later Set, Append or Delete calls.
        /// </summary>
        public bool IsValid => ErrorStack.IsEmpty;

        public IDataErrorInfo ErrorInfo => this;

        /// <summary>
        /// Maps a property name of the model to the property name of the corresponding ViewModel.
        /// If no mapping needed, the method just returns the param modelProperty
        /// </summary>
        /// <param name="modelProperty"></param>
        /// <returns></returns>
        protected virtual string GetViewModelPropertyForModelProperty(string modelProperty)
        {
            return modelProperty;
        }

        public void SetValidationMessage(string property, string message)
        {
            this.ErrorStack.SetErrorMessage(property, message);
        }

        public void AppendValidationMessage(string property, string message)
        {
            this.ErrorStack.AppendErrorMessage(property, message);
        }

        protected bool IsPropertyValid(string property)
        {
            return this.ErrorStack.IsPropertyValid(property);
        }

        public void DeleteValidationMessages(string property)
        {
            this.ErrorStack.DeleteErrorMessage(property);
        }

        protected void Validate(System.Linq.Expressions.Expression<Func<object>> viewModelProperty, System.Linq.Expressions.Expression<Func<TEntity, object>> modelProperty)
        {
            var stackKey = this.GetPropertyName(viewModelProperty);
            this.Validate(stackKey, modelProperty);
        }

        private void Validate(string stackKey, System.Linq.Expressions.Expression<Func<TEntity, object>> propertyExpression)
        {
            // A null expression leaves the stack unchanged for this key.
            if (propertyExpression == null)
            {
                return;
            }

            ValidationResult<TEntity> validationResult = this.validator.ValidateProperty(Entity, propertyExpression);
            // When the property has no errors, the joined text is an empty string, and that is
            // what gets stored for the key.
            SetValidationMessage(stackKey, string.Join(Environment.NewLine, validationResult.PropertyValidationErrors.Select(ve => ve.ErrorMessage)));
        }

        string IDataErrorInfo.Error => this.ErrorStack.Summary;

        /// <summary>
        /// Binding asks this indexer for each bound property name and gets the stack's message for
        /// that name.
        /// </summary>
        string IDataErrorInfo.this[string columnName] => this.ErrorStack[columnName];

    }
}
