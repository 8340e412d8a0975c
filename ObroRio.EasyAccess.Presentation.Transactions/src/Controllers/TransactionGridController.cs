/*
 * Grid controller registered under the service name TransactionGrid. When the view model is
 * prepared, it passes a MediumComponentFilter initialize parameter on to the transaction grid view
 * model, then runs the base preparation.
 */
using Autofac;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Transactions.ViewModels;
using System.ComponentModel;
namespace ObroRio.EasyAccess.Presentation.Transactions.Controllers
{
    
    [PhilosophySpecific()]
    public class TransactionGridController : GridControllerWithChildScope
    {
        public sealed override string ServiceName
        {
            get { return "TransactionGrid"; }
        }

        public TransactionGridController(ILifetimeScope scope)
            : base(scope)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // Any other parameter type, or null, leaves Filter unset. The cast works for both grid
            // view model variants because the Standard/Focus one derives from this base type.
            var componentFilter = initializeParameter as MediumComponentFilter;
            if (componentFilter != null)
            {
                ((TransactionGridViewModel)viewModel).Filter = componentFilter;
            }

            // Filter is assigned before base preparation, so it is in place before the base class
            // does anything further.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);
        }

    }
}
