namespace ObroRio.EasyAccess.Common.Services.Settings
{
    /// <summary>
    /// Language ids beside those of the LanguageOption table (1 to 4); Unknown stands for no
    /// language and is never offered.
    /// </summary>
    public enum Language
    {
        Unknown = 0
    }
}
