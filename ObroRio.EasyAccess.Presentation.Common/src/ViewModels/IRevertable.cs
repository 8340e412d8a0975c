namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>Indicates that value of an object can be reverted.</summary>
    public interface IRevertable
    {
        /// <summary>Reverts all changes.</summary>
        void RevertChanges();

        /// <summary>Reverts changes in value of one property.</summary>
        /// <param name="propertyPath">Path to property value to revert.</param>
        void RevertChange(string propertyPath, bool validation);
    }
}
