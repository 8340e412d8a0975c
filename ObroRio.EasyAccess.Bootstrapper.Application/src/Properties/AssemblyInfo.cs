using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ObroRio.EasyAccess.Bootstrapper.Application;

// Names the class that Burn's managed host loads as the bootstrapper application.
[assembly: BootstrapperApplication(typeof(SeaBootstrapper))]
