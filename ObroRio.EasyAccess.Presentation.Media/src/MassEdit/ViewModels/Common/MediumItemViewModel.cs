/*
 * Wraps one electronic medium entity for mass editing and turns each property write into a tracked
 * MediumModification that keeps the value the entity held before the first change. SetMedium must
 * be called first: it sets the entity that every property reads through. It also records the
 * depot, depot place and person that become the "old" values when those are reassigned. Each
 * setter goes through SetPropertyModification, which finds the entity property through
 * MediumItemPropertyMapping, updates the modification list and re-runs Validate. That keeps the
 * error stack behind the indexer and Error current. ReturnModificationsPackage hands the collected
 * changes on, and RevertChanges and RevertChange restore original values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    public class MediumItemViewModel<TMedium> : EntityViewModel, IMediumItemViewModel, IValidatingViewModel
        where TMedium : ElectronicMedium
    {
        #region Fields

        private readonly IMediumBusinessRules businessRules;
        private readonly IMediumValidator<TMedium> validator;
        private readonly ILogger logger;

        /// <summary>
        /// Rebuilt from scratch on every Validate call. Its contents back IsValid, Error and the
        /// per-column indexer.
        /// </summary>
        protected readonly ValidationErrorMessageStack ErrorStack = new ValidationErrorMessageStack();
        /// <summary>
        /// Holds at most one entry per modification type, because SetPropertyModification removes
        /// the previous entry before adding a new one.
        /// </summary>
        private readonly List<MediumModification> modifications = new List<MediumModification>();

        /// <summary>
        /// Baseline values captured in SetMedium. The DepotId, DepotPlace and PersonId setters copy
        /// them into the matching Old* property.
        /// </summary>
        private int? oldDepotId;
        private string oldDepotPlace;
        private int? oldPersonId;

        #endregion

        #region Properties

        protected TMedium Entity { get; private set; }

        protected List<MediumModification> Modifications
        {
            get { return modifications; }
        }

        public bool DoesCollectEvents
        {
            get { return Entity.DoesCollectEvents; }
            set
            {
                // Without the Transaction flag in the business rules the assignment is silently
                // ignored: nothing is recorded and the entity is left unchanged.
                if (!SupportsEvent(EventsSupport.Transaction))
                {
                    return;
                }

                SetPropertyModification(MediumModificationType.CollectEvents, value);

                Entity.DoesCollectEvents = value;
            }
        }

        /// <summary>
        /// True only while at least one net change remains. A property set back to its loaded value
        /// drops its entry, so it no longer counts.
        /// </summary>
        public bool IsModified => modifications.Count > 0;

        #endregion

        #region Constructors

        public MediumItemViewModel(IMediumBusinessRules businessRules, IMediumValidator<TMedium> validator, ILogger logger)
        {
            this.businessRules = businessRules;
            this.validator = validator;
            this.logger = logger;
        }

        #endregion

        #region IMediumItemViewModel implementation

        public override int Id => Entity.Id;

        public int MediumCode => Entity.MediumCode;

        public string DesignationCode => Entity.DesignationCode;

        public string DesignationName => Entity.DesignationName;

        public string PersonFirstName => Entity.PersonFirstName;

        public string PersonLastName => Entity.PersonLastName;

        public string PersonGroup => Entity.PersonGroup;

        public bool CommunicationFunctionEnabled
        {
            get { return Entity.CommunicationFunctionEnabled; }
            set
            {
                SetPropertyModification(MediumModificationType.CommunicationFunction, value);

                Entity.CommunicationFunctionEnabled = value;
            }
        }

        public DateTime? StartDate
        {
            get { return Entity.StartDate; }
            set
            {
                SetPropertyModification(MediumModificationType.StartDate, value);

                Entity.StartDate = value;
            }
        }

        public bool? StartDateActive
        {
            get { return Entity.StartDateActive; }
            set
            {
                SetPropertyModification(MediumModificationType.StartDateActive, value);

                Entity.StartDateActive = value;
            }
        }

        public DateTime? EndDate
        {
            get { return Entity.EndDate; }
            set
            {
                SetPropertyModification(MediumModificationType.EndDate, value);

                Entity.EndDate = value;
            }
        }

        public bool? EndDateActive
        {
            get { return Entity.EndDateActive; }
            set
            {
                SetPropertyModification(MediumModificationType.EndDateActive, value);

                Entity.EndDateActive = value;
            }
        }

        public int? DepotId
        {
            get { return Entity.DepotId; }
            set
            {
                SetPropertyModification(MediumModificationType.CurrentDepot, value);

                // Records the depot loaded in SetMedium as the old depot, not the value held just
                // before this assignment. Changing the depot twice therefore still reports the
                // loaded depot as the old one.
                OldDepotId = oldDepotId;

                Entity.DepotId = value;
            }
        }

        public int? OldDepotId
        {
            get { return Entity.OldDepotId; }
            set
            {
                SetPropertyModification(MediumModificationType.OldDepot, value);

                Entity.OldDepotId = value;
            }
        }

        public string DepotPlace
        {
            get { return Entity.DepotPlace; }
            set
            {
                SetPropertyModification(MediumModificationType.DepotPlace, value);

                OldDepotPlace = oldDepotPlace;

                Entity.DepotPlace = value;
            }
        }

        public string OldDepotPlace
        {
            get { return Entity.OldDepotPlace; }
            set
            {
                SetPropertyModification(MediumModificationType.OldDepotPlace, value);

                Entity.OldDepotPlace = value;
            }
        }

        public int? PersonId
        {
            get { return Entity.PersonId; }
            set
            {
                SetPropertyModification(MediumModificationType.CurrentPerson, value);

                OldPersonId = oldPersonId;

                Entity.PersonId = value;
            }
        }

        public int? OldPersonId
        {
            get { return Entity.OldPersonId; }
            set
            {
                SetPropertyModification(MediumModificationType.OldPerson, value);

                Entity.OldPersonId = value;
            }
        }

        public int ManagementStatusId
        {
            get { return Entity.ManagementStatusId; }
            set
            {
                SetPropertyModification(MediumModificationType.ManagementStatus, value);

                // Going through the PersonId setter records a CurrentPerson modification and an
                // OldPerson modification as well. Each of those triggers its own validation pass.
                PersonId = null;

                // ManagementStatusId und PersonId dürfen nicht gleichzeitig gesetzt sein (wg. Validierung), deshalb hier zusätzlich noch PersonId auf null setzen
            }
        }

        public EntityModificationsPackage ReturnModificationsPackage()
        {
            // ToArray copies the list, so changes made after this call do not alter the returned
            // package.
            var package = new EntityModificationsPackage(Id, BigInteger.Zero, modifications.ToArray());

            return package;
        }

        #endregion

        public bool Validate()
        {
            try
            {
                // Clearing first stops errors that have since been resolved from lingering on the
                // stack.
                ErrorStack.Clear();

                var validationResult = validator.Validate(Entity);

                // ReSharper disable once AssignNullToNotNullAttribute
                foreach (var ves in validationResult.PropertyValidationErrors.GroupBy(ve => ve.PropertyName, ve => ve.ErrorMessage))
                {
                    // Several messages for one property become a single entry. Example: two errors
                    // on EndDate give one EndDate entry holding both messages separated by a line
                    // break.
                    string aggregatedErrorMessage = string.Join(Environment.NewLine, ves);

                    ErrorStack.AppendErrorMessage(ves.Key, aggregatedErrorMessage);
                }

                foreach (var entityErrorMessage in validationResult.EntityValidationErrors)
                {
                    ErrorStack.EntityValidationErrors.Add(entityErrorMessage);
                }

                // Raises a change notification under this fixed name so that anything listening to
                // it can refresh after validation.
                RaisePropertyChanged("ValidateProperties");

                return validationResult.IsValid;
            }
            catch (Exception e)
            {
                // A failing validator is logged and reported as invalid instead of letting the
                // exception leave the setter that called Validate.
                logger.Error(string.Format("{0}: Validate() failed. {1}", this, e));
                return false;
            }
        }

        /// <summary>
        /// Reads the error stack, so it reflects the last Validate run rather than calling the
        /// validator itself.
        /// </summary>
        public bool IsValid => ErrorStack.IsEmpty;

        public string this[string columnName]
        {
            get { return ErrorStack[columnName]; }
        }

        public string Error => ErrorStack.Summary;

        public virtual void RevertChanges()
        {
            ResetModifications();

            Validate();
        }

        /// <summary>
        /// GetModificationType throws for a path that is not in the mapping table. If the property
        /// has no recorded change, the method returns without validating, even when validation is
        /// true.
        /// </summary>
        public void RevertChange(string propertyPath, bool validation)
        {
            var modificationType = MediumItemPropertyMapping.GetModificationType(propertyPath);
            var propertyModification = modifications.FirstOrDefault(m => m.ModificationType == modificationType);

            if (propertyModification == null)
            {
                return;
            }

            string propertyName = MediumItemPropertyMapping.GetPropertyPath(modificationType);

            // Only this one property is restored. Side entries written by the same setter stay in
            // place; for example, reverting DepotId leaves the OldDepot entry untouched.
            ReflectionHelper.SetPropertyPathValue(Entity, propertyName, propertyModification.OriginalValue);

            modifications.Remove(propertyModification);

            if (validation)
            {
                Validate();
            }
        }

        /// <summary>
        /// Replaces any earlier denied-component entries with the difference between the medium's
        /// component ids and the template's. Example: componentIds {1,2} and templateComponentIds
        /// {2,3} give an added set {3} and a removed set {1}. No entry is added for an empty set.
        /// </summary>
        protected void DoCreateDeniedComponentModifications(int[] componentIds, int[] templateComponentIds)
        {
            Modifications.RemoveAll(m => m.ModificationType == MediumModificationType.AddDeniedComponents);
            Modifications.RemoveAll(m => m.ModificationType == MediumModificationType.RemoveDeniedComponents);

            var addedComponents = templateComponentIds.Except(componentIds).ToArray();
            var removedComponents = componentIds.Except(templateComponentIds).ToArray();

            if (addedComponents.Length > 0)
            {
                // These entries have no original value and no mapping table entry, so
                // ResetModifications drops them without restoring anything.
                Modifications.Add(new MediumModification(addedComponents, null, MediumModificationType.AddDeniedComponents));
            }

            if (removedComponents.Length > 0)
            {
                Modifications.Add(new MediumModification(removedComponents, null, MediumModificationType.RemoveDeniedComponents));
            }
        }

        protected void SetPropertyModification(MediumModificationType modificationType, object newValue)
        {
            // SingleOrDefault relies on there being at most one entry per type.
            var modification = modifications.SingleOrDefault(m => m.ModificationType == modificationType);

            string propertyPath = MediumItemPropertyMapping.GetPropertyPath(modificationType);

            // The original value is taken from the entity only on the first change and then
            // carried forward. Example: loaded 5, set to 7, gives the entry (7, 5); setting 9
            // gives (9, 5); setting 5 leaves no entry.
            var originalValue = ((modification != null) ? modification.OriginalValue : ReflectionHelper.GetPropertyPathValue(Entity, propertyPath));

            if (modification != null)
            {
                modifications.Remove(modification);
            }

            // Equals works on the boxed values, so two nulls, or equal ints or strings, count as
            // no change.
            if (!Equals(newValue, originalValue))
            {
                modification = new MediumModification(newValue, originalValue, modificationType);

                modifications.Add(modification);
            }

            // The entity is written through the mapped property path. This is the only place the
            // ManagementStatusId setter updates the entity.
            ReflectionHelper.SetPropertyPathValue(Entity, propertyPath, newValue);

            Validate();
        }

        protected virtual void ResetModifications()
        {
            // Restores each original value in list order. Types without a property path, such as
            // the denied-component entries, are skipped but still removed by the Clear that
            // follows.
            foreach (var modification in modifications)
            {
                var propertyName = MediumItemPropertyMapping.GetPropertyPath(modification.ModificationType);

                if (!string.IsNullOrWhiteSpace(propertyName))
                {
                    ReflectionHelper.SetPropertyPathValue(Entity, propertyName, modification.OriginalValue);
                }
            }

            modifications.Clear();
        }


        /// <summary>
        /// Must run before any property is read or set, because they all go through Entity. The
        /// three baselines are copied at this point and are not updated by later edits.
        /// </summary>
        protected void SetMedium(TMedium medium)
        {
            Entity = medium;

            oldDepotId = medium.DepotId;

            oldDepotPlace = medium.DepotPlace;

            oldPersonId = medium.PersonId;
        }

        protected bool SupportsEvent(EventsSupport eventType)
        {
            // HasFlag needs every bit of eventType to be set in the rules' EventsSupport value.
            return businessRules.EventsSupport.HasFlag(eventType);
        }
    }
}
