// Stand-in for Blazored.Modal, which no registry here serves: only the members the project calls.
using System.Collections;
using System.Collections.Generic;

namespace Blazored.Modal
{
    /// <summary>Component parameters handed to the component a modal shows, by parameter name.</summary>
    public class ModalParameters : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>A name that is already there throws, as a dictionary does.</summary>
        public void Add(string parameterName, object value) => parameters.Add(parameterName, value);

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => parameters.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ModalOptions
    {
        /// <summary>Renders the shown component alone, without the default frame (title, close button).</summary>
        public bool UseCustomLayout { get; set; }

        /// <summary>Leaves the close button out of the default frame.</summary>
        public bool HideCloseButton { get; set; }
    }
}
