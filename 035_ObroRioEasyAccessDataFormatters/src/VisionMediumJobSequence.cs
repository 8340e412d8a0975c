namespace ObroRio.EasyAccess.Data.Formatters
{
    /// <summary>
    /// Selects the command sequence used for a Vision medium. See VisionFormatter.SelectSequence.
    /// </summary>
    public enum VisionMediumJobSequence
    {
        VisionKey,
        VisionSymbioKey,
        PureLegicMedium
    }
}
