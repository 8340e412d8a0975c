namespace ObroRio.EasyAccess.Presentation.Common.Ribbon
{
    /// <summary>Key names for the ribbon pages for the Ribbon UI layout.</summary>
    public enum RibbonPageKey
    {
        /// <summary>
        /// None is the default value and stands for no ribbon page.
        /// </summary>
        None,
        /// <summary>
        /// Ordering here differs from NavigationGroups, so do not map one to the other by number.
        /// </summary>
        AccessRibbonPage,
        MediaRibbonPage,
        PeopleRibbonPage,
        TimeRibbonPage,
        ComponentsRibbonPage,
        TransactionsRibbonPage,
        JobsRibbonPage,
        DevicesRibbonPage,
        LoggingRibbonPage,
        SecurityRibbonPage,
        SeaNetRibbonPage,
        VisualizationRibbonPage
    }
}
