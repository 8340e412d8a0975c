/*
 * Adds the import component to the Autofac container under the name "ImportDetail", after the base
 * module's own Load has run; the name matches ImportDetailController.ServiceName.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Import
{
    public class ImportModule : Module
    {
        /// <summary>
        /// Called when [load].
        /// </summary>
        /// <param name="builder">The builder.</param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            SeaAutofacHelper.RegisterSeaComponent(builder, "ImportDetail", typeof(ImportModule), false);
        }
    }
}
