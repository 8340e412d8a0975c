namespace ObroRio.EasyAccess.Common.Services.Changes
{
    /// <summary>
    /// A collection containing all known grouping rules.
    /// </summary>
    public enum ChangeGroupingRule
    {
        /// <summary>
        /// Some changes should be grouped only if both the id of the changed object and its change type are equal.
        /// </summary>
        AllPropertyNames,

        /// <summary>
        /// Some modifications should be grouped when at least the id of the changed object is the same for all modifications.
        /// </summary>
        AtLeastOne
    }
}
