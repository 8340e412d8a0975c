/*
 * Grid row wrapper for an entry point. It exposes the three child view models of its current
 * EntryPointEntryPointComponentsViewModel. When an edit begins, it resolves the entry points
 * manager from the editing scope and gives the entry point child the hierarchy tree of the current
 * locking plan.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public class EntryPointRowViewModel : GridRowViewModelBase<EntryPointEntryPointComponentsViewModel, EntryPoint>
    {
        /// <summary>
        /// Each read goes through CurrentViewModel, so it returns whichever child SetEntities last
        /// assigned.
        /// </summary>
        public IEntryPointViewModel EntryPointViewModel => CurrentViewModel.EntryPointViewModel;

        public IMechanicalComponentViewModel MechanicalComponentViewModel => CurrentViewModel.MechanicalComponentViewModel;

        public IElectronicComponentViewModel ElectronicComponentViewModel => CurrentViewModel.ElectronicComponentViewModel;

        public EntryPointRowViewModel(IEditingScopeProvider scopeProvider) : base(scopeProvider)
        {
        }

        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();
            // The tree is fetched again every time an edit starts, after the base edit logic has
            // run.
            var hierarchyTree = ScopeProvider.Resolve<IEntryPointsManager>().GetHierarchyTreeForCurrentLockingPlan();
            CurrentViewModel.EntryPointViewModel.SetAvailableHierarchyTree(hierarchyTree);
        }
    }
}
