namespace ObroRio.EasyAccess.Data.Formatters
{
    /// <summary>
    /// Selects the command sequence used for a Vision medium. See VisionFormatter.SelectSequence.
    /// </summary>
    public enum VisionMediumJobSequence
    {
        VisionKey,
        VisionSymbioKey,
        PureLegicMedium,

        /// <summary>
        /// Sequences that select the contact part of the medium (SelectMedium(false)) first.
        /// </summary>
        UiuMedium,
        Initial
    }
}
