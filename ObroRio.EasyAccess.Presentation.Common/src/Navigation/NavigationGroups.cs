namespace ObroRio.EasyAccess.Presentation.Common.Navigation
{
    /// <summary>
    /// Order matches the order of the navigation groups, so moving a member shifts every group
    /// after it. Entries from SeaNetGroup on carry plain comments rather than doc comments.
    /// </summary>
    public enum NavigationGroups
    {
        /// <summary>Used for first Navigation Group.</summary>
        PeopleGroup,
        
        /// <summary>Used for second Navigation Group.</summary>
        MediaGroup,

        /// <summary>Used for third Navigation Group.</summary>
        ComponentsGroup,

        /// <summary>Used for fourth Navigation Group.</summary>
        AccessProfileGroup,

        // <summary>Used for fifth Navigation Group.</summary>
        SeaNetGroup,

        // <summary>Used for sixth Navigation Group.</summary>
        TimeGroup,

        // <summary>Used for seventh Navigation Group.</summary>
        JobsGroup,

        // <summary>Used for eighth Navigation Group.</summary>
        LoggingGroup,

        // <summary>Used for nineth Navigation Group.</summary>
        SecurityGroup,

        // <summary>Used for tenth Navigation Group.</summary>
        VisualizationGroup,

        // <summary>Used for eleventh Navigation Group.</summary>
        FeedbackGroup,

    }
}
