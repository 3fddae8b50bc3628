/*
 * Turns an album title and artist name into one compact string by joining them and deleting a
 * fixed set of punctuation and spaces; the empty constructor does nothing.
 */
using System;

namespace PlayerPalPlugin
{
    public class ArtWorkManager
    {
        public ArtWorkManager()
        {
        }

        public static string NormalisedName(string artistName, string albumTitle)
        {
            // The title goes first, then the artist, with no separator. For example, ("AC/DC",
            // "Back In Black") gives "Back In BlackAC/DC", which the removals below reduce to
            // "BackInBlackACDC"; a null argument adds nothing.
            string normalisedName = albumTitle + artistName;

            normalisedName = normalisedName.Replace("/", "");
            normalisedName = normalisedName.Replace(":", "");
            normalisedName = normalisedName.Replace("*", "");
            normalisedName = normalisedName.Replace("?", "");
            normalisedName = normalisedName.Replace("|", "");
            normalisedName = normalisedName.Replace(">", "");
            normalisedName = normalisedName.Replace("<", "");
            normalisedName = normalisedName.Replace(@"\", "");
            normalisedName = normalisedName.Replace(" ", "");
            normalisedName = normalisedName.Replace("&", "");
            normalisedName = normalisedName.Replace(",", "");
            normalisedName = normalisedName.Replace(".", "");
            return normalisedName;

        }
    }
}
