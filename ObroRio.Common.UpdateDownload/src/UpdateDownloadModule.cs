/*
 * Registers the update download manager and the update store with Autofac as single instances, so
 * everyone resolving IUpdateStore shares the store's cached root persistence.
 */
using Autofac;
using ObroRio.Common.UpdateDownload.Download;
using ObroRio.Common.UpdateDownload.Store;

namespace ObroRio.Common.UpdateDownload
{
    public class UpdateDownloadModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<UpdateDownloadManager>().As<IUpdateDownloadManager>().SingleInstance();
            builder.RegisterType<UpdateStore>().As<IUpdateStore>().SingleInstance();
        }
    }
}
