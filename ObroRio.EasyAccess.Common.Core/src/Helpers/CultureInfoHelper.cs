namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    using System.Globalization;

    public static class CultureInfoHelper
    {
        /// <summary>
        /// The neutral culture of <paramref name="culture"/>: fr-CH gives fr; a neutral or the
        /// invariant culture is returned as it is.
        /// </summary>
        public static CultureInfo GetNeutralCulture(CultureInfo culture)
        {
            while (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture))
            {
                culture = culture.Parent;
            }

            return culture;
        }
    }
}
