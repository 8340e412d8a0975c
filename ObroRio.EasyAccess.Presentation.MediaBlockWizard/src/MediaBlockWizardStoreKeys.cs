/*
 * Defines the MediaBlocked key, whose value equals its own name.
 */
namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard
{
    public static class MediaBlockWizardStoreKeys
    {
        public const string MediaBlocked = nameof(MediaBlocked);
    }
}
