/*
 * Exposes a property that returns a fresh GUID string on every read.
 */
using System;

namespace ObroRio.EasyAccess.Presentation.Common.Helpers
{
    public class NewGuid
    {
        public string Value
        {
            get { return Guid.NewGuid().ToString(); }
        }
    }
}
