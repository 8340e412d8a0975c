namespace ObroRio.EasyAccess.Common.Core.WindowsRegistry
{
    /// <summary>
    /// The culture ids that name no culture: none is stored (System), or the user left the language
    /// to the operating system (Invariant, the language option key 1).
    /// </summary>
    public enum CultureInfoID
    {
        System = 0,

        Invariant = 1
    }
}
