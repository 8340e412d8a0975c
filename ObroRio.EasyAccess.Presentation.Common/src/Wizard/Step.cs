/*
 * A wizard step node with a service name, a flag for needing a new scope, and its controller's
 * view. It maps command names to follow-up steps, so steps link into the wizard's navigation
 * graph.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Common.Wizard
{
    public class Step
    {
        public bool RequiresNewScope{ get; }

        public IWizardController Controller{ get; set; }

        /// <summary>
        /// Reading StepView before Controller is set throws NullReferenceException.
        /// </summary>
        public FrameworkElement StepView => Controller.View;

        public string ServiceName{ get; }

        readonly IDictionary<string, Step> commandList = new Dictionary<string, Step>();

        public Step(string stepName, bool requiresNewScope = false)
        {
            RequiresNewScope = requiresNewScope;
            ServiceName = stepName;
        }

        public bool ContainsStepCommand(string stepname)
        {
            return commandList.Keys.Contains(stepname);
        }

        public void AddStepCommand(string stepname, Step step)
        {
            // Dictionary.Add throws on a duplicate command name; ContainsStepCommand can be
            // checked first.
            commandList.Add(stepname, step);
        }

        /// <summary>
        /// An unknown command yields null rather than throwing.
        /// </summary>
        public Step GetNextStep(string commandName)
        {
            if (commandList.Keys.Contains(commandName))
            {
                return commandList[commandName];
            }

            return null;
        }
    }
}
