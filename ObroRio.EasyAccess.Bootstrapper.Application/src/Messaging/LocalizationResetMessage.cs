/*
 * Carries no data. Sending it makes the bootstrapper rebuild its window after the language
 * changes.
 */
namespace ObroRio.EasyAccess.Bootstrapper.Application.Messaging
{
    public class LocalizationResetMessage
    {
    }
}
