/*
 * Abstract base for detail pages of an entity with an int key, holding the page's display state
 * (title, image, header info, kebab menu, description list) through the ViewModel
 * GetValue/SetValue store. The routed Id selects the entity that DeleteImage and SelectImage load
 * from the service, change and write back, after which the entity's Image is copied into the bound
 * property. Subclasses supply the delete, edit and navigation reactions. The LocationChanged
 * subscription made in the constructor is removed again in Dispose(bool).
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.Adapters;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using ObroRio.OssAccess.UI.Duotones.Molecules.KebabMenu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels
{
    public abstract class DetailViewModel<TEntity> : ViewModel, IViewDispose
        where TEntity : EntityBase<int>
    {
        /// <summary>
        /// Route parameter; DeleteImage and SelectImage pass it straight to service.Get, so it must
        /// be set before either is called.
        /// </summary>
        [Parameter]
        public int? Id { get; set; }

        /// <summary>
        /// Fixed delegates built in the constructor that forward to EntityDelete and EntityEdit, so
        /// a view can bind a plain EventHandler while subclasses supply the behavior.
        /// </summary>
        public EventHandler DeleteEventHandler { get; }
        public EventHandler EditEventHandler { get; }

        public bool EditActive
        {
            get => GetValue<bool>(nameof(EditActive));
            protected set => SetValue(value, nameof(EditActive));
        }

        public string Title
        {
            get => GetValue<string>(nameof(Title));
            protected set => SetValue(value, nameof(Title));
        }

        public Image Image
        {
            get => GetValue<Image>(nameof(Image));
            protected set => SetValue(value, nameof(Image));
        }

        public IEnumerable<IImageHeaderInfoItem> ImageHeaderInfo
        {
            get => GetValue<IEnumerable<IImageHeaderInfoItem>>(nameof(ImageHeaderInfo));
            protected set => SetValue(value, nameof(ImageHeaderInfo));
        }

        public IKebabMenu KebabMenu
        {
            get => GetValue<IKebabMenu>(nameof(KebabMenu));
            protected set => SetValue(value, nameof(KebabMenu));
        }

        public IEnumerable<DescriptionListItem> DescriptionList
        {
            get => GetValue<IEnumerable<DescriptionListItem>>(nameof(DescriptionList));
            protected set => SetValue(value, nameof(DescriptionList));
        }

        private readonly IPeripheralController peripheralController;
        private readonly Domain.Core.IService<TEntity, int> service;
        private readonly ILogger logger;
        private readonly IStringLocalizer<CommonStrings> localizer;
        private readonly INavigationManager navigationManager;
        private readonly INotificationMessageService notificationMessageService;
        private readonly IFilePickerAdapter filePicker;
        protected abstract void EntityDelete();
        protected abstract void EntityEdit();

        protected DetailViewModel(IPeripheralController peripheralController, Domain.Core.IService<TEntity, int> service, ILogger<DetailViewModel<TEntity>> logger, IStringLocalizer<CommonStrings> localizer, INavigationManager navigationManager, INotificationMessageService notificationMessageService, IFilePickerAdapter filePicker)
        {
            this.peripheralController = peripheralController;
            this.service = service;
            this.logger = logger;
            this.localizer = localizer;
            this.navigationManager = navigationManager;
            this.notificationMessageService = notificationMessageService;
            this.filePicker = filePicker;

            // Kept for the lifetime of the view model, and Dispose(bool) removes it; until then
            // the navigation manager holds a reference to this instance through the handler.
            navigationManager.LocationChanged += LocationChanged;
            DeleteEventHandler += (_, _) => EntityDelete();
            EditEventHandler += (_, _) => EntityEdit();
        }

        public void OnViewDispose()
        {
            Dispose();
        }

        /// <summary>
        /// Virtual so subclasses can add their own navigation; the base only disconnects the
        /// peripheral component.
        /// </summary>
        public virtual async Task NavigateBack()
        {
            await peripheralController.DisconnectComponentAsync();
        }

        public void DeleteImage()
        {
            // Loads the entity fresh rather than reusing the Image property, deletes its image and
            // persists it, then copies the entity's Image back so the bound property matches the
            // stored state.
            var entity = service.Get(Id, simpleDataGrid: true);
            entity.DeleteImage();
            service.Update(entity);
            Image = entity.Image;
        }

        public async Task SelectImage()
        {
            var file = await filePicker.PickImageAsync();

            // A null file means the picker returned nothing, and the method ends without any
            // message.
            if (file != null)
            {
                try
                {
                    // Both checks throw a bare Exception only to reach the catch below, so a file
                    // that is too large or has an unlisted extension gets the same log entry and
                    // notification as a failed load or store. The extension is lowercased first,
                    // so it is matched against ImageExtensions in lowercase.
                    if (file.Length > ApplicationInformation.MaximalImageUploadSize_Byte)
                        throw new Exception();
                    if (!ApplicationInformation.ImageExtensions.Contains(file.Extension.ToLower()))
                        throw new Exception();

                    // Cleared before loading so the old image is not shown while the new data is
                    // read and stored.
                    Image = null;
                    var imageData = await file.LoadFileData();

                    var entity = service.Get(Id, simpleDataGrid: true);
                    service.Update(entity, file.GetContentType(), imageData);
                    Image = entity.Image;
                }
                catch(Exception e)
                {
                    // The resource key is built from the entity type name; for an entity class
                    // named Project it becomes StoreProjectImageException.
                    logger.LogError(e, localizer[$"Store{typeof(TEntity).Name}ImageException"]);
                    await notificationMessageService.ErrorAsync(localizer[$"Store{typeof(TEntity).Name}ImageException"]);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Undoes the constructor's subscription before the base disposal runs.
            navigationManager.LocationChanged -= LocationChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called on each navigation change while subscribed; subclasses decide how to react.
        /// </summary>
        protected abstract void LocationChanged(object? sender, LocationChangedEventArgs e);
    }
}
