/*
 * Collects validation messages in two stores: a dictionary with one message string per property
 * name, and a list of entity-level messages. The indexer, IsPropertyValid, IsEmpty and Summary
 * read these stores. The Set, Append and Delete methods edit property entries, and the two Clear
 * methods empty one or both stores.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class ValidationErrorMessageStack
    {
        public List<string> EntityValidationErrors { get; } = new List<string>();
        public Dictionary<string, string> PropertyValidationErrors { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Returns null instead of throwing when the property has no entry. A null key still
        /// throws, as Dictionary does.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string errorMessage;
                if (this.PropertyValidationErrors.TryGetValue(key, out errorMessage))
                {
                    return errorMessage;
                }
                return null;
            }
        }

        /// <summary>
        /// Lists the non-empty property messages first and then every entity message, one per line.
        /// The firstLine flag keeps a separator from leading the text. For property errors A and B
        /// and entity error C, the result is A, newline, B, newline, C. Empty entity messages are
        /// still added, and property order follows dictionary enumeration.
        /// </summary>
        public string Summary
        {
            get
            {
                var sb = new StringBuilder();
                bool firstLine = true;

                foreach (var propertyValidationError in this.PropertyValidationErrors.Values)
                {
                    if (!string.IsNullOrEmpty(propertyValidationError))
                    {
                        if (!firstLine)
                        {
                            sb.AppendLine();
                        }
                        sb.Append(propertyValidationError);
                        firstLine = false;
                    }
                }

                foreach (var entityValidationError in this.EntityValidationErrors)
                {
                    if (!firstLine)
                    {
                        sb.AppendLine();
                    }
                    sb.Append(entityValidationError);
                    firstLine = false;
                }

                return sb.ToString();
            }
        }

        public bool IsEmpty
        {
            // A property entry with a null or empty message still counts, so IsEmpty can be false
            // while Summary is empty.
            get { return this.PropertyValidationErrors.Count == 0 && this.EntityValidationErrors.Count == 0; }
        }

        public void SetErrorMessage(string property, string message)
        {
            if (this.PropertyValidationErrors.ContainsKey(property))
            {
                this.PropertyValidationErrors[property] = message;
            }
            else
            {
                this.PropertyValidationErrors.Add(property, message);
            }
        }

        /// <summary>
        /// Joins the new message to the existing one with a newline. Two calls for Name with a and
        /// then b leave a, newline, b.
        /// </summary>
        public void AppendErrorMessage(string property, string message)
        {
            if (this.PropertyValidationErrors.ContainsKey(property))
            {
                this.PropertyValidationErrors[property] = string.Join("\n", this.PropertyValidationErrors[property], message);
            }
            else
            {
                this.PropertyValidationErrors.Add(property, message);
            }
        }

        /// <summary>
        /// A property counts as invalid as soon as it has an entry, even one with an empty message.
        /// </summary>
        public bool IsPropertyValid(string property)
        {
            return !this.PropertyValidationErrors.ContainsKey(property);
        }

        public void DeleteErrorMessage(string property)
        {
            if (this.PropertyValidationErrors.ContainsKey(property))
            {
                this.PropertyValidationErrors.Remove(property);
            }
        }

        public void Clear()
        {
            this.PropertyValidationErrors.Clear();
            this.EntityValidationErrors.Clear();
        }

        public void ClearEntityValidationErrors()
        {
            this.EntityValidationErrors.Clear();
        }
    }
}
