// Stand-in for Autofac.Configuration, which no registry here serves: the configuration section its
// ConfigurationSettingsReader reads (the module list only).
using System.Configuration;

namespace Autofac.Configuration
{
    /// <summary>The <c>&lt;modules&gt;</c> list of a section of this type.</summary>
    public class SectionHandler : ConfigurationSection
    {
        [ConfigurationProperty("modules")]
        public ModuleElementCollection Modules => (ModuleElementCollection)this["modules"];
    }

    /// <summary>The <c>&lt;module&gt;</c> elements, in the order written; a type may be listed twice.</summary>
    public class ModuleElementCollection : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType => ConfigurationElementCollectionType.BasicMap;

        protected override string ElementName => "module";

        protected override ConfigurationElement CreateNewElement() => new ModuleElement();

        protected override object GetElementKey(ConfigurationElement element) => element;
    }

    /// <summary>One module: its assembly-qualified type name.</summary>
    public class ModuleElement : ConfigurationElement
    {
        [ConfigurationProperty("type", IsRequired = true)]
        public string Type => (string)this["type"];
    }
}
