/*
 * A detail view model for a mechanical component that adds a permission gate and warning handling
 * to the generic DetailViewModel. Edit permission is read once at construction and combined with
 * the base save rule. Validate passes only if base validation succeeds and the entity view model
 * reports itself valid. It then either clears the info bar or shows the entity's error text.
 * LoadEntryPoints forwards to the entity view model.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using System;
    using System.Linq;

    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;


    public class MechanicalComponentsDetailViewModelBase : DetailViewModel<MechanicalComponentsViewModelForDetailBase, MechanicalComponent>
    {
        private readonly ICurrentUserManager currentUserManager;

        private readonly bool isEditEnabled;

        private ILogger logger;

        private IComponentsManager componentsManager;

        private IUiServicesFacade uiServices;

        public MechanicalComponentsDetailViewModelBase(
            ILogger logger,
            IComponentsManager componentsManager,
            ICurrentUserManager currentUserManager,
            IInfoBarService infobarService,
            IUiServicesFacade uiServices)
            :
            base(logger, infobarService, uiServices)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            if (componentsManager == null)
            {
                throw new ArgumentNullException(nameof(componentsManager));
            }

            if (uiServices == null)
            {
                throw new ArgumentNullException(nameof(uiServices));
            }

            this.logger = logger;
            this.componentsManager = componentsManager;
            this.currentUserManager = currentUserManager;
            this.uiServices = uiServices;

            // The permission check with code 5005 runs once, so this instance keeps the result for
            // its whole lifetime and drives both IsEditEnabled and the save rule.
            this.isEditEnabled = this.currentUserManager.CanExecute(5005);
        }

        public bool IsEditEnabled => this.isEditEnabled;

        /// <summary>
        /// Forwards to the entity view model, which owns the entry point data.
        /// </summary>
        public void LoadEntryPoints()
        {
            this.EntityViewModel.LoadEntryPoints();
        }

        protected override bool OnSaveCommandCanExecute()
        {
            // Saving needs both the permission and whatever the base class requires.
            return this.isEditEnabled && base.OnSaveCommandCanExecute();
        }

        /// <inheritdoc />
        public override bool Validate()
        {
            // Because of short-circuit evaluation, IsValid is read only when base validation
            // succeeds.
            var result = base.Validate() && this.EntityViewModel.IsValid;

            if (result)
            {
                this.ClearInfoBar();
            }
            else
            {
                // The entity view model's error text is read through IDataErrorInfo. If that text
                // is blank, the filter removes it and the warning becomes an empty string.
                var warning =
                    string.Join(Environment.NewLine,
                    new[] {
                        ((System.ComponentModel.IDataErrorInfo)this.EntityViewModel).Error,
                    }.Where(s => !string.IsNullOrWhiteSpace(s)));

                this.SetWarning(warning);
            }

            return result;
        }
    }
}
