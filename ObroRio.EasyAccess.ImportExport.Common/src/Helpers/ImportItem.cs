/*
 * Wraps one entity to be imported together with its purpose and the validation messages collected
 * for it. Any message at all marks the item as having errors.
 */
using System.Collections.Generic;
using System.Text;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class ImportItem<T> where T : IEntity<int>
    {
        public ImportItem()
        {
            ErrorMessages = new List<string>();
        }

        public T ObjectToImport { get; set; }

        public IList<string> ErrorMessages { get; set; }

        public bool HasErrors
        {
            get
            {
                return ErrorMessages.Count > 0;
            }
        }

        public ImportItemPurpose Purpose { get; set; }

        /// <summary>
        /// Each message goes on its own line, prefixed with a space, a hyphen and a space. No
        /// messages yields an empty string.
        /// </summary>
        public string GetErrorMessagesText()
        {
            var sb = new StringBuilder();
            foreach (var message in ErrorMessages)
            {
                sb.AppendLine(string.Format(" - {0}", message));
            }

            return sb.ToString();
        }
    }
}
