/*
 * Pairs a grouping rule with the property paths it covers; both are set once in the constructor
 * and only read afterwards.
 */
namespace ObroRio.EasyAccess.Common.Services.Changes
{
    public class ChangeGroupDefinition
    {
        public ChangeGroupDefinition(ChangeGroupingRule definitionRule, params string[] propertyNames)
        {
            DefinitionRule = definitionRule;
            PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }

        public ChangeGroupingRule DefinitionRule { get; private set; }
    }
}
