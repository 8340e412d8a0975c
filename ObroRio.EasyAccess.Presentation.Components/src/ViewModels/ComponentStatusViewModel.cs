/*
 * Lets the user edit a ComponentStatus entity's Name and Description through the components
 * manager's status manipulator. Each setter skips unchanged values, writes the entity, validates
 * the property and then raises change notification. The details and error members are stubs:
 * ExpandDetails, CollapseDetails and RefreshExpandedDetails throw NotSupportedException, Error and
 * the indexer return null, and IsExpanded is always false.
 */
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class ComponentStatusViewModel : CreateEntityViewModel<ComponentStatus>, IEntityViewModelWithDetails<ComponentStatus>
    {
        #region Construction

        public ComponentStatusViewModel(IComponentsManager manager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServicesFacade)
            : base(manager.ComponentStatusManipulator, unitOfWork, uiServicesFacade)
        { }

        #endregion

        #region Properties

        public string Name
        {
            get { return Entity.Name; }

            set
            {
                // Returning early on an equal value avoids re-validating and raising a change
                // notification when nothing changed.
                if (Entity.Name == value)
                {
                    return;
                }

                Entity.Name = value;
                // Validation runs after the entity is written, so it checks the new value rather
                // than the old one.
                Validate(() => Name, p => p.Name);
                RaisePropertyChanged(() => Name);
            }
        }

        public string Description
        {
            get { return Entity.Description; }

            set
            {
                if (Entity.Description == value)
                {
                    return;
                }

                Entity.Description = value;
                Validate(() => Description, p => p.Description);
                RaisePropertyChanged(() => Description);
            }
        }

        #endregion


        #region IEntityViewModelWithDetails implementation

        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null) { throw new NotSupportedException(); }
        public void CollapseDetails(RowAllowEventArgs args) { throw new NotSupportedException(); }
        public string Error { get { return null; } }

        /// <summary>
        /// Returns null for every column name, so no per-column error text comes from this indexer.
        /// </summary>
        public string this[string columnName] { get { return null; } }

        public bool IsExpanded { get { return false; } }
        public void RefreshExpandedDetails(Action doneCallback) { throw new NotSupportedException(); }

        #endregion
    }
}
