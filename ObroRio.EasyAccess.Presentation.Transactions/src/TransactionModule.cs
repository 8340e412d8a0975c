/*
 * Registers the transaction view model with Autofac so that each resolve creates a new instance.
 * It then ties that view model and this assembly's components to the "TransactionGrid" key through
 * the common modularity extensions.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Transactions.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Transactions
{
    public class TransactionModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<TransactionViewModel>().AsSelf().InstancePerDependency();

            builder.RegisterEntityViewModelForService<TransactionViewModel>("TransactionGrid");
            builder.RegisterSeaComponent("TransactionGrid", typeof(TransactionModule));
        }
    }
}
