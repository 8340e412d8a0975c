using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>ViewModel framework for the mass edit metapattern (used in MediaMassEditView and ElectronicComponentMassEditView).</summary>
    /// <typeparam name="TViewModel">Type of entity view-model that is the base of editing.</typeparam>
    internal interface IMassEditViewModel<TViewModel> where TViewModel : IEntityViewModel, IValidatingViewModel
    {
        /// <summary>Base data source for editing every item must be valid to set outer buttons enabled.</summary>
        BindingList<TViewModel> ItemsToEdit { get; }
        /// <summary>Base data source for non-editing (every item must be valid to set outer buttons enabled.)</summary>
        BindingList<TViewModel> ItemsNotToEdit { get; }
        /// <summary>The collection is bound to master grid.</summary>
        BindingList<TViewModel> SelectedInToEdit { get; }
        /// <summary>The collection is bound to slave grid.</summary>
        BindingList<TViewModel> SelectedInNotToEdit { get; }
    }
}
