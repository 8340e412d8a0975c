/*
 * Mutable state of a running wizard: a string-keyed store that starts empty, the current step, and
 * the name of the command being executed.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Presentation.Common.Wizard
{
    public class WizardContext
    {
        public WizardContext()
        {
            Store = new Dictionary<string, object>();
        }

        public IDictionary<string, object> Store{ get; }

        public Step CurrentStep{ get; set; }

        public string ExecutingCommand{ get; set; }
    }
}
