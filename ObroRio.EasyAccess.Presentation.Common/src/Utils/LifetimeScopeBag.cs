/*
 * Holds a string-keyed object dictionary that each instance creates empty and never replaces.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Presentation.Common.Utils
{
    public class LifetimeScopeBag : ILifetimeScopeBag
    {
        public IDictionary<string, object> Data { get; } = new Dictionary<string, object>();
    }
}
