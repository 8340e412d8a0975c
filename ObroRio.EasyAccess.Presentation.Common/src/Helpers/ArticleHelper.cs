/*
 * Maps an article number, and optionally a firmware string, to a cached WPF icon for display. The
 * images are loaded once, on the first lookup, from entry-assembly resources through GlyphHelper
 * and kept in static fields, so later calls return the same instances. The numeric overload tests
 * article-number prefixes in a fixed order and falls back to the blue cross image when nothing
 * matches. The firmware overload runs that lookup first and uses the firmware prefix only when the
 * result is that fallback image.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Helpers
{
    public static class ArticleHelper
    {
        /// <summary>
        /// Guards the one-time load, so InitializeImages runs only on the first GetImage call.
        /// </summary>
        private static bool areImagesInitialized;
        /// <summary>
        /// The image fields below are all assigned together by InitializeImages and stay null until
        /// the first lookup.
        /// </summary>
        private static System.Windows.Media.ImageSource bauzylinder;
        private static System.Windows.Media.ImageSource clip;
        private static System.Windows.Media.ImageSource card;
        private static System.Windows.Media.ImageSource handle;
        private static System.Windows.Media.ImageSource knaufzylinder;
        private static System.Windows.Media.ImageSource mechanischerSchlussel;
        private static System.Windows.Media.ImageSource mechatronischerSchlussel;
        private static System.Windows.Media.ImageSource mechatronischerZylinder;
        private static System.Windows.Media.ImageSource mechatronicKey;
        private static System.Windows.Media.ImageSource mobelApparatezylinder;
        private static System.Windows.Media.ImageSource mobelschlosser;
        private static System.Windows.Media.ImageSource mobelUndSchrankleser;
        private static System.Windows.Media.ImageSource schalterzylinderZylinderschalter;
        private static System.Windows.Media.ImageSource schlusseldepotsVorhangeschlosser;
        private static System.Windows.Media.ImageSource verschlusszylinder;
        private static System.Windows.Media.ImageSource wandleser;
        private static System.Windows.Media.ImageSource zylinderOlivenGriffe;
        private static System.Windows.Media.ImageSource netzwerkKomponenten;
        /// <summary>
        /// Fallback for empty or unmatched article numbers; the firmware overload also treats it as
        /// the signal to inspect the firmware string.
        /// </summary>
        private static System.Windows.Media.ImageSource blueCross;
        private static System.Windows.Media.ImageSource dgbeschlagsleser;
        private static System.Windows.Media.ImageSource egbeschlagsleser;

        /// <summary>
        /// Uses the firmware prefix to pick an image when the article number alone gives only the
        /// fallback; a null or empty firmware leaves the article result unchanged.
        /// </summary>
        public static System.Windows.Media.ImageSource GetImage(string articleNumber, string firmwareVersion)
        {
            // Goes through the numeric overload, which also performs the lazy image load before
            // the comparison below.
            var result = ArticleHelper.GetImage(articleNumber);
            // The comparison matches only the cached fallback instance, which works because every
            // lookup hands out the same objects loaded once.
            bool isDigitalCylinder = result.Equals(ArticleHelper.blueCross) && !string.IsNullOrEmpty(firmwareVersion);
            if (isDigitalCylinder)
            {
                // Only the first three characters are read and then trimmed, so a two-letter code
                // needs a following space: "DH 2.1" gives "DH ", then "DH", which selects the
                // handle image. "DH2.1" gives "DH2", which matches no case, while "ELS..." matches
                // as is.
                switch (firmwareVersion.Substring(0, 3).Trim())
                {
                    case "DH":
                        return ArticleHelper.handle;
                    case "DK":
                    case "EK":
                        return ArticleHelper.knaufzylinder;
                    case "DG":
                        return ArticleHelper.dgbeschlagsleser;
                    case "EG":
                        return ArticleHelper.egbeschlagsleser;
                    case "ELK":
                    case "ELS":
                        return ArticleHelper.wandleser;
                    case "NK":
                        return ArticleHelper.mechatronischerZylinder;
                }
            }

            // Reached when the article matched a specific image, the firmware was empty, or no
            // firmware case applied; in the last case the blue cross is returned.
            return result;
        }

        /// <summary>
        /// Tests prefixes from top to bottom and returns the first match, so a number that fits
        /// several lists gets the earliest branch.
        /// </summary>
        public static System.Windows.Media.ImageSource GetImage(string articleNumber, int mediumType = 0)
        {
            // Every public path passes through here, including the firmware overload, so the
            // images are always loaded before any field is returned.
            if (!areImagesInitialized)
            {
                ArticleHelper.InitializeImages();
            }

            // Null or empty numbers skip the prefix tests, since calling StartsWith on null would
            // throw.
            if (string.IsNullOrEmpty(articleNumber))
            {
                return ArticleHelper.blueCross;
            }
            else if (articleNumber.StartsWith("51.0") ||
                     articleNumber.StartsWith("51.3") ||
                     articleNumber.StartsWith("51.4") ||
                     articleNumber.StartsWith("11.002") ||
                     articleNumber.StartsWith("11.003"))
            {
                return ArticleHelper.mechatronischerSchlussel;
            }
            else if (articleNumber.StartsWith("51.1") || articleNumber.StartsWith("11.004.30"))
            {
                return ArticleHelper.clip;
            }
            else if (articleNumber.StartsWith("51.2") || articleNumber.StartsWith("11.004.31"))
            {
                return ArticleHelper.card;
            }
            else if (articleNumber.StartsWith("11.02") ||
                     articleNumber.StartsWith("11.03") ||
                     articleNumber.StartsWith("11.04") ||
                     articleNumber.StartsWith("11.06") ||
                     articleNumber.StartsWith("11.08") ||
                     articleNumber.StartsWith("11.100") ||
                     articleNumber.StartsWith("11.165") ||
                     articleNumber.StartsWith("11.17") ||
                     articleNumber.StartsWith("11.2") ||
                     articleNumber.StartsWith("11.3") ||
                     articleNumber.StartsWith("11.6") ||
                     articleNumber.StartsWith("15.100.00") ||
                     articleNumber.StartsWith("15.100.01") ||
                     articleNumber.StartsWith("15.101") ||
                     articleNumber.StartsWith("61") ||
                     articleNumber.StartsWith("62"))
            {
                // This branch runs before the wall-reader branch, so "11.165..." lands here, while
                // its neighbours 11.160, 11.162, 11.164 and 11.166 map to wandleser.
                return ArticleHelper.mechatronischerZylinder;
            }
            else if (articleNumber.StartsWith("63") ||
                     articleNumber.StartsWith("18.08") ||
                     articleNumber.StartsWith("18.09") ||
                     articleNumber.StartsWith("18.1"))
            {
                return ArticleHelper.knaufzylinder;
            }
            else if (articleNumber.StartsWith("64.1"))
            {
                // The 64.1 test must stay ahead of the broader 64 test below: "64.120" returns
                // this image, while "64.200" falls through to dgbeschlagsleser.
                return ArticleHelper.egbeschlagsleser;
            }
            else if (articleNumber.StartsWith("64") ||
                     articleNumber.StartsWith("14") ||
                     articleNumber.StartsWith("15.100.42") ||
                     articleNumber.StartsWith("15.110.42") ||
                     articleNumber.StartsWith("15.120.42") ||
                     articleNumber.StartsWith("15.200.32") ||
                     articleNumber.StartsWith("15.200.42") ||
                     articleNumber.StartsWith("15.210.42") ||
                     articleNumber.StartsWith("15.220.42"))
            {
                // Catches every remaining number starting with 64, every number starting with 14,
                // and the listed 15.x.42 and 15.200.32 groups.
                return ArticleHelper.dgbeschlagsleser;
            }
            else if (articleNumber.StartsWith("65") || articleNumber.StartsWith("11.4"))
            {
                return ArticleHelper.mobelUndSchrankleser;
            }
            else if (articleNumber.StartsWith("66") ||
                     articleNumber.StartsWith("11.15") ||
                     articleNumber.StartsWith("11.160") ||
                     articleNumber.StartsWith("11.162") ||
                     articleNumber.StartsWith("11.164") ||
                     articleNumber.StartsWith("11.166") ||
                     articleNumber.StartsWith("15.15") ||
                     articleNumber.StartsWith("15.16"))
            {
                return ArticleHelper.wandleser;
            }
            else if (articleNumber.StartsWith("59"))
            {
                return ArticleHelper.mechanischerSchlussel;
            }
            else if (articleNumber.StartsWith("67") ||
                     articleNumber.StartsWith("15.175") ||
                     articleNumber.StartsWith("15.503"))
            {
                return ArticleHelper.netzwerkKomponenten;
            }
            else if (articleNumber.StartsWith("68"))
            {
                return ArticleHelper.handle;
            }
            else if (articleNumber.StartsWith("69") ||
                     articleNumber.StartsWith("18.001.02") ||
                     articleNumber.StartsWith("18.001.03"))
            {
                return ArticleHelper.mechatronicKey;
            }
            else if (articleNumber.StartsWith("01"))
            {
                // Each of the two-digit prefixes 01 to 08 maps to one image. None of them overlaps
                // an earlier prefix, because all earlier prefixes start with 1, 5 or 6.
                return ArticleHelper.bauzylinder;
            }
            else if (articleNumber.StartsWith("03"))
            {
                return ArticleHelper.zylinderOlivenGriffe;
            }
            else if (articleNumber.StartsWith("04"))
            {
                return ArticleHelper.mobelApparatezylinder;
            }
            else if (articleNumber.StartsWith("05"))
            {
                return ArticleHelper.mobelschlosser;
            }
            else if (articleNumber.StartsWith("06"))
            {
                return ArticleHelper.verschlusszylinder;
            }
            else if (articleNumber.StartsWith("07"))
            {
                return ArticleHelper.schalterzylinderZylinderschalter;
            }
            else if (articleNumber.StartsWith("08"))
            {
                return ArticleHelper.schlusseldepotsVorhangeschlosser;
            }

            // Any number that matches no prefix, such as "99.1", ends here with the fallback,
            // which the firmware overload may then replace.
            return ArticleHelper.blueCross;
        }

        /// <summary>
        /// Resolves each resource path against the entry assembly through GlyphHelper. When there
        /// is no entry assembly, every field is set to null.
        /// </summary>
        private static void InitializeImages()
        {
            ArticleHelper.mechatronischerSchlussel = GlyphHelper.GetGlyph(@"/Images/article-mechatronischerschlussel-32.png");
            ArticleHelper.clip = GlyphHelper.GetGlyph(@"/Images/article-clip-32.png");
            ArticleHelper.card = GlyphHelper.GetGlyph(@"/Images/article-card-32.png");
            ArticleHelper.mechatronischerZylinder = GlyphHelper.GetGlyph(@"/Images/article-mechatronischerzylinder-32.png");
            ArticleHelper.knaufzylinder = GlyphHelper.GetGlyph(@"/Images/article-knaufzylinder-32.png");
            ArticleHelper.handle = GlyphHelper.GetGlyph(@"/Images/article-handle-32.png");
            ArticleHelper.mobelUndSchrankleser = GlyphHelper.GetGlyph(@"/Images/article-mobelundschrankleser-32.png");
            ArticleHelper.wandleser = GlyphHelper.GetGlyph(@"/Images/article-wandleser-32.png");
            ArticleHelper.mechanischerSchlussel = GlyphHelper.GetGlyph(@"/Images/article-mechanischerschlussel-32.png");
            ArticleHelper.bauzylinder = GlyphHelper.GetGlyph(@"/Images/article-bauzylinder-32.png");
            ArticleHelper.zylinderOlivenGriffe = GlyphHelper.GetGlyph(@"/Images/article-zylinderolivengriffe-32.png");
            ArticleHelper.mobelApparatezylinder = GlyphHelper.GetGlyph(@"/Images/article-mobelapparatezylinder-32.png");
            ArticleHelper.mobelschlosser = GlyphHelper.GetGlyph(@"/Images/article-mobelschlosser-32.png");
            ArticleHelper.verschlusszylinder = GlyphHelper.GetGlyph(@"/Images/article-verschlusszylinder-32.png");
            ArticleHelper.schalterzylinderZylinderschalter = GlyphHelper.GetGlyph(@"/Images/article-schalterzylinderzylinderschalter-32.png");
            ArticleHelper.schlusseldepotsVorhangeschlosser = GlyphHelper.GetGlyph(@"/Images/article-schlusseldepotsvorhangeschlosser-32.png");
            ArticleHelper.mechatronicKey = GlyphHelper.GetGlyph(@"/Images/article-mechatronickey-32.png");
            ArticleHelper.netzwerkKomponenten = GlyphHelper.GetGlyph(@"/Images/article-netzwerkkomponenten-32.png");
            ArticleHelper.blueCross = GlyphHelper.GetGlyph(@"/Images/blue_cross.png");
            ArticleHelper.dgbeschlagsleser = GlyphHelper.GetGlyph(@"/Images/article-dgbeschlagsleser-32.png");
            ArticleHelper.egbeschlagsleser = GlyphHelper.GetGlyph(@"/Images/article-egbeschlagsleser-32.png");

            // Set last, so the load counts as done only after every field has been assigned.
            ArticleHelper.areImagesInitialized = true;
        }
    }
}
