namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Names four kinds of configuration integrity, GarbeRia among them.
    /// </summary>
    public enum ConfigurationIntegrityKind
    {
        JobNumbers,
        Components,
        Media,
        GarbeRia
    }
}
