/*
 * Gathers report lines in one shared StringBuilder, which Clear empties for reuse and ToString
 * returns as text.
 */
namespace ObroRio.EasyAccess.Common.Core.Notifications
{
    using System.Text;

    /// <summary>
    /// Collects report lines; <see cref="ToString"/> gives the text.
    /// </summary>
    public class MessageBuilder : IMessageBuilder
    {
        private readonly StringBuilder text = new StringBuilder();

        public void AppendLine(string text)
        {
            // The field shares the parameter's name, so this. selects the builder.
            this.text.AppendLine(text);
        }

        public void Clear()
        {
            this.text.Clear();
        }

        public override string ToString()
        {
            return this.text.ToString();
        }
    }
}
