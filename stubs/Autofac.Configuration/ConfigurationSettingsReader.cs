// Stand-in for Autofac.Configuration, which no registry here serves: only the module the EasyAccess
// programs build their container with.
using System;
using System.Configuration;

namespace Autofac.Configuration
{
    /// <summary>
    /// Registers every module listed in the named section of the program's configuration file
    /// (<c>&lt;modules&gt;&lt;module type="Type, Assembly" /&gt;&lt;/modules&gt;</c>), in the order listed.
    /// </summary>
    public class ConfigurationSettingsReader : Module
    {
        private readonly string sectionName;

        public ConfigurationSettingsReader(string sectionName)
        {
            this.sectionName = sectionName;
        }

        protected override void Load(ContainerBuilder builder)
        {
            var section = ConfigurationManager.GetSection(this.sectionName) as SectionHandler;
            if (section == null)
            {
                throw new ConfigurationErrorsException("No configuration section '" + this.sectionName + "' of type " + typeof(SectionHandler).AssemblyQualifiedName);
            }

            foreach (ModuleElement element in section.Modules)
            {
                builder.RegisterModule((Core.IModule)Activator.CreateInstance(Type.GetType(element.Type, true)));
            }
        }
    }
}
