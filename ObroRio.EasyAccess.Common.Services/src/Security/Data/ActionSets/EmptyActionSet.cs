/*
 * A permitted action set with no actions, so HasAction returns false for every number.
 */
using System.Linq;

namespace ObroRio.EasyAccess.Common.Services.Security.Data.ActionSets
{
    public class EmptyActionSet : PermittedActionSet
    {
        public EmptyActionSet() :
            base(Enumerable.Empty<int>())
        { }
    }
}
