/*
 * Registers the programming-device communication services with an Autofac container, and picks how
 * long each one lives. The job and synchronization loggers are built from named loggers that come
 * from the resolved ILoggerFactory. Response processors are registered under names that match the
 * .xsd files SchemaLoader loads. Pools, crons, the schema loader and the Elm manager are single
 * instances. The device and the processors are shared within a lifetime scope, and the remaining
 * services are created anew on every resolve.
 */
using System.Xml.Schema;
using Autofac;
using ObroRio.EasyAccess.Communication.Job.Helpers;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Logging;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling;
using Utility.Logging;
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice
{
    public class ProgrammingDeviceModule : Module
    {
        /// <summary>
        /// Autofac calls this when the module is registered, and the order of the registrations
        /// below does not matter to it.
        /// </summary>
        protected override void Load
        (ContainerBuilder builder)
        {
            base.
            Load (builder);
            // Both loggers are lambdas because each needs a logger name ("jobs" or
            // "synchronizations") that the factory cannot supply by type alone, and SingleInstance
            // keeps one logger for the whole container.
            builder.
            Register (c => new JobLogger (c.Resolve<ILoggerFactory>().
                                          GetLogger ("jobs")))
            .
            As<IJobLogger>().
            SingleInstance();
            builder.
            Register <SynchronizationLogger> (c => new SynchronizationLogger (c.Resolve<ILoggerFactory>().
                                                                              GetLogger ("synchronizations")))
            .
            As<ISynchronizationLogger>().
            SingleInstance();
            // InstancePerDependency gives every consumer its own error report, so collected errors
            // are not shared between jobs.
            builder.
            RegisterType<JobErrorReport>().
            As<IJobErrorReport>().
            InstancePerDependency();
            builder.
            RegisterType <PelriRel>().
            As<IPelriRel>().
            SingleInstance();
            // A single instance matters here because SchemaLoaderBase caches the compiled schema
            // set per instance, so the embedded schemas are read and compiled only once per
            // container.
            builder.
            RegisterType <SchemaLoader>().
            As<ISchemaLoader>().
            SingleInstance();
            // Every component resolved within the same lifetime scope gets the same SepDevice
            // instance, and each new scope gets a fresh one.
            builder.
            RegisterType <SepDevice>().
            As<ISeaDevice>().
            InstancePerLifetimeScope();
            builder.
            RegisterType <ProcessResponseLocator>().
            As<IProcessResponseLocator>().
            InstancePerDependency();
            builder.
            RegisterType <JobTransactionScope>().
            As<IJobTransactionScope>().
            InstancePerDependency();
            // A named registration can be resolved only by this name together with
            // IProcessResponse. Supplying an OnRelease handler replaces Autofac's automatic
            // disposal, so with this empty body the container does not dispose the processor when
            // its scope ends.
            builder.
            RegisterType <DoMediumJobProcessor>()
            .
            Named<IProcessResponse>
            ("DoMediumJobResponse")
            .
            InstancePerLifetimeScope()
            .
            OnRelease
            (
                (DoMediumJobProcessor instance) =>
            {
                // Do nothing.
            });
            builder.
            RegisterType <DoComponentJobProcessor>().
            Named<IProcessResponse>("DoComponentJobResponse").
            InstancePerLifetimeScope().
            OnRelease((DoComponentJobProcessor instance) =>
            {
                // Do nothing.
            });
            builder.
            RegisterType <GetDeviceInfoProcessor>().
            Named<IProcessResponse>("GetDeviceInfoResponse").
            InstancePerLifetimeScope().
            OnRelease((GetDeviceInfoProcessor instance) =>
            {
                // Do nothing.
            });
            builder.
            RegisterType <GetDeviceDateTimeProcessor>().
            Named<IProcessResponse>("GetDeviceDateTimeResponse").
            InstancePerLifetimeScope().
            OnRelease((GetDeviceDateTimeProcessor instance) =>
            {
                // Do nothing.
            });
            builder.
            RegisterType <GetComponentsTransactionsProcessor>().
            Named<IProcessResponse>("GetComponentsTransactionsResponse").
            InstancePerLifetimeScope()
            .
            OnRelease
            ((GetComponentsTransactionsProcessor instance) =>
            {
                // Do nothing.
            });
            builder.
            RegisterType <GetMediaEventsProcessor>().
            Named<IProcessResponse>("GetMediaEventsResponse").
            InstancePerLifetimeScope().
            OnRelease((GetMediaEventsProcessor instance) =>
            {
                // Do nothing.
            });
            builder.
            RegisterType <GetComponentsJobsResultsProcessor>()
            .
            Named<IProcessResponse>
            ("GetComponentsJobsResultsResponse")
            .
            InstancePerLifetimeScope()
            .
            OnRelease
            (
                (GetComponentsJobsResultsProcessor instance) =>
            {
                // Do nothing.
            });
            builder.
            RegisterType <GetMediaJobsResultsProcessor>()
            .
            Named<IProcessResponse>
            ("GetMediaJobsResultsResponse")
            .
            InstancePerLifetimeScope()
            .
            OnRelease((GetMediaJobsResultsProcessor instance) =>
            {
                // Do nothing.
            });
            // There is no OnRelease here, so Autofac's default disposal applies at scope end if
            // the type is disposable.
            builder.
            RegisterType<CommonResponseProcessor>().
            Named<IProcessResponse>("Response").
            InstancePerLifetimeScope();
            // AsSelf means this processor is resolved by its concrete type. It is not available
            // under any IProcessResponse name.
            builder.
            RegisterType <MutationMediumJobResultsProcessor>().
            AsSelf().
            InstancePerLifetimeScope()
            .
            OnRelease
            ((MutationMediumJobResultsProcessor instance) =>
            {
                // Do nothing.
            });
            // The pools and crons are container-wide singletons, so every scope sees the same pool
            // state and schedule.
            builder.
            RegisterType <UiuDeviceManagerPool>().
            As<IUiuDeviceManagerPool>().
            SingleInstance();
            builder.
            RegisterType <VntDeviceManagerPool>().
            As<IVntDeviceManagerPool>().
            SingleInstance();
            builder.
            RegisterType <UiuSynchronizationCron>().
            As<IUiuSynchronizationCron>().
            SingleInstance();
            builder.
            RegisterType <VntSynchronizationCron>().
            As<IVntSynchronizationCron>().
            SingleInstance();
            // Every resolve creates a new Uiu or Vnt manager, unlike the pools registered above,
            // which are shared.
            builder.
            RegisterType <UiuDeviceManager>().
            As<IUiuDeviceManager>().
            InstancePerDependency();
            builder.
            RegisterType <VntDeviceManager>().
            As<IVntDeviceManager>().
            InstancePerDependency();
            // The Elm manager is a single instance, whereas the Uiu and Vnt managers are created
            // per dependency.
            builder.
            RegisterType <ElmDeviceManager>().
            As<IElmDeviceManager>().
            SingleInstance();
        }
    }
}
