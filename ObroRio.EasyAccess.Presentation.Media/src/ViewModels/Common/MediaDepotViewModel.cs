/*
 * Edits a media depot's name and description through the shared create-entity base class, then
 * persists the edit when editing ends. Each property setter writes straight into the entity,
 * validates the changed value and then raises a change notification. OnEndEdit saves through the
 * unit of work. If that save throws a DbUpdateException, it shows one of two messages and then
 * asks the media manager to revert the entity. The constructor fills a map from the view model's
 * property names to the entity's property names.
 */
namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Infrastructure;
    using System.Globalization;
    using Common;
    using Data.Model.Media;
    using EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Data.DataLayer;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public class MediaDepotViewModel : CreateEntityViewModel<MediaDepot>
    {
        private readonly IMediaManager mediaManager;

        private readonly IUiServicesFacade uiServices;

        /// <summary>
        /// Keys are view-model property names and values are the matching entity property names,
        /// for example "Name" maps to the entity's "Name".
        /// </summary>
        private readonly IDictionary<string, string> viewModelToModelPropertyNamesMap = new Dictionary<string, string>();

        public MediaDepotViewModel(IMediaManager mediaManager, 
            IUnitOfWorkService unitOfWork, 
            IUiServicesFacade uiServices)
            : base(mediaManager.MediaDepotManipulator, unitOfWork, uiServices)
        {
            this.mediaManager = mediaManager;
            this.uiServices = uiServices;
            this.InitializePropertyMapperForValidation();
        }

        public string Name
        {
            get
            {
                return this.Entity.Name;
            }
            set
            {
                // Returning early on an equal value skips both the validation and the
                // notification, so re-binding the same text costs nothing.
                if (this.Entity.Name == value)
                {
                    return;
                }

                this.Entity.Name = value;
                // Validation runs before the notification, so any error state is already current
                // when bindings refresh.
                this.Validate(() => this.Name, p => p.Name);
                this.RaisePropertyChanged(() => this.Name);
            }
        }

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

        protected override void OnEndEdit()
        {
            try
            {
                this.UnitOfWork.SaveChanges();
            }
            catch (DbUpdateException exception)
            {
                // The message test uses ordinal, case-sensitive Contains on the second-level inner
                // exception, so only the lowercase "unique" matches. Every other DbUpdateException
                // takes the generic message.
                if (exception.InnerException?.InnerException != null &&
                    (exception.InnerException != null && exception.InnerException.InnerException.Message.Contains("unique")))
                {
                    this.uiServices.MessageBoxService.ShowMessage(
                        string.Format(CultureInfo.CurrentUICulture, ErrorMessages.DuplicatePersonStatusName, this.Name));
                }
                else
                {
                    this.uiServices.MessageBoxService.ShowMessage(EasyAccess.Common.Localization.Presentation.Media.MediaStrings.MediaDepotSaveFailed);
                }

                // Runs after either message, so a failed save never leaves the unsaved values in
                // the entity.
                this.mediaManager.RevertChanges(this.Entity);
            }
        }

        private void InitializePropertyMapperForValidation()
        {
            // Clear comes first because Dictionary.Add throws on a duplicate key, so a second call
            // would fail without it.
            this.viewModelToModelPropertyNamesMap.Clear();
            this.viewModelToModelPropertyNamesMap.Add(this.GetPropertyName(() => this.Name), this.GetPropertyName(() => this.Entity.Name));
            this.viewModelToModelPropertyNamesMap.Add(this.GetPropertyName(() => this.Description), this.GetPropertyName(() => this.Entity.Description));
        }
    }
}
