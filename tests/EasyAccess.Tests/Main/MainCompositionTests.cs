using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Configuration;
using Autofac.Core;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Infrastructure;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Settings;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using Utility.Logging;
using Xunit;

namespace EasyAccess.Tests.Main
{
    /// <summary>
    /// The desktop program's container, composed as App.InitContainer composes it from the modules
    /// its own configuration file lists (in an application domain that reads that file). Mono has no
    /// WPF: the screens' modules scan their views and the controllers hold one, so here the screens'
    /// modules are checked by name and the rest of the program is composed.
    /// </summary>
    public class MainCompositionTests
    {
        [Fact]
        public void Seamodules_ListEveryModuleOfTheParts_AndComposeWhatStartAndControllersResolve()
        {
            var setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Main", "ObroRio.EasyAccess.Presentation.Main.config");
            var domain = AppDomain.CreateDomain("main", null, setup);
            try
            {
                domain.DoCallBack(Compose);
                Assert.Empty((string[])domain.GetData("faults"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void Compose()
        {
            var faults = new List<string>();
            var section = (SectionHandler)ConfigurationManager.GetSection("seamodules");
            var listed = section.Modules.Cast<ModuleElement>().Select(m => Type.GetType(m.Type, true)).ToList();

            // Every Autofac module of the EasyAccess parts beside the program is listed; the service's
            // own module belongs to the service's configuration.
            var parts = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "ObroRio.EasyAccess.*")
                .Where(f => f.EndsWith(".dll") || f.EndsWith(".exe"))
                .SelectMany(f => LoadableTypes(Assembly.LoadFrom(f)))
                .Where(t => t.IsSubclassOf(typeof(Autofac.Module)) && !t.IsAbstract && t.Name != "ServiceModule");
            faults.AddRange(parts.Where(t => !listed.Contains(t)).Select(t => "not listed: " + t.FullName));

            var builder = new ContainerBuilder();
            foreach (var type in listed)
            {
                try
                {
                    var probe = new ContainerBuilder();
                    probe.RegisterModule((IModule)Activator.CreateInstance(type));
                    probe.Build().Dispose();
                }
                catch (Exception e) when (NeedsWpf(e) && type.Namespace.StartsWith("ObroRio.EasyAccess.Presentation."))
                {
                    continue;
                }

                builder.RegisterModule((IModule)Activator.CreateInstance(type));
            }

            builder.RegisterType<NLogLoggerFactory>().As<ILoggerFactory>().SingleInstance();
            builder.Register(c => c.Resolve<ILoggerFactory>().GetLogger("sea")).As<ILogger>().SingleInstance();
            builder.RegisterInstance(Messenger.Default).AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ExceptionHandler>().As<IExceptionHandler>().InstancePerLifetimeScope();
            builder.RegisterType<VersionManager>().As<IVersionManager>();

            // Some managers read the database when they are made: for those the resolution is
            // complete once it reaches the context's own error (here its licence check).
            string databaseError = null;
            try
            {
                new SoltaTra("GarveDexAccess").Database.Initialize(false);
            }
            catch (Exception e)
            {
                databaseError = e.GetBaseException().Message;
            }

            // What OnStartup and the login window resolve, then, in the scope the main window gets,
            // what the screens' controllers take and the device discovery started after login.
            var start = new[]
            {
                typeof(ILogger), typeof(IExceptionHandler), typeof(UnitOfWorkTracking), typeof(ILogCleanUpManager), typeof(ICurrentUserManager),
                typeof(IUserManager), typeof(ILockingplanManager), typeof(IVersionManager), typeof(IBackupNotificationManager), typeof(ILicensingManager)
            };
            var controllers = new[] { typeof(IChildScopeManager), typeof(ISameScopeManager), typeof(IMessenger), typeof(ICurrentUserManager), typeof(IPelriRel) };
            using (var container = builder.Build())
            using (var mainWindow = container.BeginLifetimeScope("MainWindow"))
            {
                foreach (var service in start.Select(s => Tuple.Create((ILifetimeScope)container, s)).Concat(controllers.Select(s => Tuple.Create(mainWindow, s))))
                {
                    try
                    {
                        service.Item1.Resolve(service.Item2);
                    }
                    catch (Exception e)
                    {
                        if (e.GetBaseException().Message != databaseError)
                        {
                            faults.Add(service.Item2.Name + ": " + e.GetBaseException().Message);
                        }
                    }
                }

                if (!(container.Resolve<ICurrentUserManager>() is CurrentUserManager))
                {
                    faults.Add("the desktop's current user is not the user who logs in");
                }
            }

            AppDomain.CurrentDomain.SetData("faults", faults.ToArray());
        }

        private static bool NeedsWpf(Exception e)
        {
            // the scan of a screen assembly's types, or a module's own registration of a view
            var causes = (e.GetBaseException() as ReflectionTypeLoadException)?.LoaderExceptions ?? new[] { e.GetBaseException() };
            return causes.Any(c => c != null && (c.Message.Contains("'PresentationFramework,") || c.Message.Contains("'PresentationCore,")));
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // the types whose WPF bases Mono can't load are left out
                return e.Types.Where(t => t != null);
            }
        }
    }
}
