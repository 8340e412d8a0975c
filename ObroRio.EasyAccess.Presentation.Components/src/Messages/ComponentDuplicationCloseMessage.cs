/*
 * Immutable message carrying a count of updated components, which is set once through the
 * constructor and is read-only afterwards.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Messages
{
    public class ComponentDuplicationCloseMessage
    {
        public int UpdatedComponentsCount { get; private set; }

        public ComponentDuplicationCloseMessage(int updatedComponentsCount)
        {
            this.UpdatedComponentsCount = updatedComponentsCount;
        }
    }
}
