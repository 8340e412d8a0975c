/*
 * Declares how message text is built up line by line, and how it is cleared.
 */
namespace ObroRio.EasyAccess.Common.Core.Notifications
{
    public interface IMessageBuilder
    {
        void AppendLine(string text);
        void Clear();
    }
}
