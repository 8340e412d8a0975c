/*
 * Autofac module that registers the update manager under all its implemented interfaces, one
 * instance per lifetime scope. AutoActivate makes the container create it eagerly at build time
 * rather than on first resolve.
 */
using Autofac;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Infrastructure.Adapters;
using System;

namespace ObroRio.OssAccess.ApplicationUpdate
{
    /// <summary>
    /// Responsible for registering Autofac components.
    /// </summary>
    public class ApplicationUpdateModule : Module, IModule
    {
        /// <inheritdoc/>
        public void OnInitialized(IServiceProvider serviceProvider)
        {

        }

        /// <inheritdoc/>
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<ApplicationUpdateManager>()
                   .AsImplementedInterfaces()
                   .InstancePerLifetimeScope()
                   .AutoActivate();

            base.Load(builder);
        }
    }
}
