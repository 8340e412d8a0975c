using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using ObroRio.EasyAccess.Service.Core;

namespace ObroRio.EasyAccess.Service
{
    /// <summary>
    /// Runs as a Windows service (or under mono-service); with --console, in the console until Ctrl+C.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (!args.Contains("--console"))
            {
                ServiceBase.Run(new EasyAccessService());
                return;
            }

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };

            var runner = new EasyAccessRunner();
            runner.Start();
            Console.WriteLine("EasyAccess service started (Ctrl+C stops it)");
            stop.Wait();
            runner.Stop();
        }
    }

    /// <summary>The service: starts the runner on start and stops it on stop.</summary>
    internal class EasyAccessService : ServiceBase
    {
        private readonly EasyAccessRunner runner = new EasyAccessRunner();

        public EasyAccessService()
        {
            this.ServiceName = "ObroRio.EasyAccess.Service";
        }

        protected override void OnStart(string[] args) => this.runner.Start();

        protected override void OnStop() => this.runner.Stop();
    }
}
