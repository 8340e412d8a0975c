namespace ObroRio.OssAccess.Localization.Strings
{
    /// <summary>
    /// Has no members, so every instance is identical and carries no state.
    /// </summary>
    public class CommonStrings
    {
        public CommonStrings()
        {

        }

    }
}
