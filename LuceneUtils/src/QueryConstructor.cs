using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LuceneUtils {
    public class QueryConstructor {

        private enum ModifierBehaviour {
            Append,
            Prepend
        }


        /// <summary>
        /// Prefixes every word outside quotes with "+", so each term is required: "red car" becomes
        /// "+red +car".
        /// </summary>
        public static string ToAllQuery(string searchText) {
            return ToTermModified(searchText, "+", ModifierBehaviour.Prepend);
        }


        public static string KeywordQuery(string field, string value) {
            return field + ":\"" + EscapeSearchOperators(value) + "\"";
        }

        public static string KeywordQuery(string field, object value) {
            return KeywordQuery(field, (string)value);
        }


        /// <summary>
        /// An empty string comes back unchanged; a null string throws on the Length check.
        /// </summary>
        private static string ToTermModified(string searchText, string termModifier, ModifierBehaviour behaviour) {
            if (searchText.Length <= 0) {
                return searchText;
            }

            // Split the words in the search box, into an string array, skipping the empty words
            // that repeated spaces leave
            string[] terms = searchText.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);

            // Temporary Boolean variable so we know whether or not to 
            // prepend or append the search query with the modifier
            bool insidePhrase = false;

            // Create a new StringBuilder to build the search query
            StringBuilder sb = new StringBuilder();

            // Loop through our string array
            foreach (string word in terms) {
                // Apply the modifier only to words outside a quoted phrase
                if (!insidePhrase) {
                    // A word holding a quote is handled before the flag flips, so the word that
                    // opens a phrase still gets the modifier; only later words inside the phrase
                    // are left alone.
                    if (behaviour == ModifierBehaviour.Prepend) {
                        sb.Append(termModifier);
                    }
                    sb.Append(word);
                    if (behaviour == ModifierBehaviour.Append) {
                        sb.Append(termModifier);
                    }
                    sb.Append(' ');
                }
                else {
                    // This branch is only followed if insidePhrase == true
                    // I.e: while inside a quoted phrase.
                    sb.Append(word);
                    sb.Append(' ');
                }

                // Determine whether we should validate our terms, or use them as given
                if (word.Split('"').Length % 2 == 0) {
                    // A word with an odd number of quotes opens or closes a phrase; one with two,
                    // such as "\"x\"", is a whole phrase and leaves the state as it was.
                    insidePhrase = !insidePhrase;
                }
            }

            // Drops the trailing space added after the last word.
            return sb.ToString().Trim();
        }

        public static string ToFuzzyQuery(string searchText) {
            // Appends "~" to each word outside quotes, e.g. "colour" becomes "colour~".
            return ToTermModified(searchText, "~", ModifierBehaviour.Append);
        }

        public static string ToAsteriskQuery(string searchText) {
            // Appends "*" to each word outside quotes, e.g. "inv" becomes "inv*", turning terms
            // into prefix matches.
            return ToTermModified(searchText, "*", ModifierBehaviour.Append);
        }

        public static string ToExactPhraseQuery(string searchText) {
            // Wraps the text in quotes as-is; quotes already in the text are not escaped.
            return "\"" + searchText + "\"";
        }

        public static string StripQuotes(string searchText) {
            return searchText.Replace("\"", "");
        }

        public static string StripPluss(string searchText) {
            return searchText.Replace("+", "");
        }

        public static string EscapePluss(string searchText) {
            return searchText.Replace("+", "\\+");
        }

        public static string EscapeSearchOperators(object searchString) {
            return EscapeSearchOperators((string)searchString);
        }

        /// <summary>
        /// Escapes the following operators: \ * " : ? ! ( ) { } [ ] ^ ~ && || +
        /// </summary>
        public static string EscapeSearchOperators(string searchString) {
            // The order matters: backslashes already in the input are escaped first, and the
            // backslashes added by the steps after that are never themselves escaped.
            searchString = searchString.Replace("\\", "\\\\");
            searchString = EscapeAsterisk(searchString);
            searchString = EscapeQuotes(searchString);
            searchString = EscapeColon(searchString);
            searchString = EscapeQuestionMark(searchString);
            searchString = EscapeExclamationMark(searchString);
            searchString = EscapeParentheses(searchString);
            searchString = EscapeSquareBrackets(searchString);
            searchString = EscapeBraces(searchString);
            searchString = EscapeCaret(searchString);
            searchString = EscapeSquiggle(searchString);
            searchString = EscapeDoubleAmpersands(searchString);
            searchString = EscapeDoubleBars(searchString);
            searchString = EscapePluss(searchString);
            return searchString;
        }

        private static string EscapeAsterisk(string searchText) {
            return searchText.Replace("*", "\\*");
        }

        /// <summary>
        /// Escapes double quotes.
        /// </summary>
        private static string EscapeQuotes(string searchText) {
            return searchText.Replace("\"", "\\\"");
        }

        private static string EscapeColon(string searchText) {
            return searchText.Replace(":", "\\:");
        }

        private static string EscapeQuestionMark(string searchText) {
            return searchText.Replace("?", "\\?");
        }

        private static string EscapeExclamationMark(string searchText) {
            return searchText.Replace("!", "\\!");
        }

        private static string EscapeParentheses(string searchText) {
            searchText = searchText.Replace("(", "\\(");
            return searchText.Replace(")", "\\)");
        }

        private static string EscapeSquareBrackets(string searchText) {
            searchText = searchText.Replace("[", "\\[");
            return searchText.Replace("]", "\\]");
        }

        private static string EscapeBraces(string searchText) {
            string strPattern = @"[{]";
            string escstrPattern = @"\{";
            string tempString = Regex.Replace(searchText, strPattern, escstrPattern);
            strPattern = @"[}]";
            escstrPattern = @"\}";
            return Regex.Replace(tempString, strPattern, escstrPattern);
        }

        private static string EscapeCaret(string searchText) {
            return searchText.Replace("^", "\\^");
        }

        private static string EscapeSquiggle(string searchText) {
            return searchText.Replace("~", "\\~");
        }

        private static string EscapeDoubleAmpersands(string searchText) {
            // Only doubled characters are operators, so a single "&" or "|" stays as it is.
            return searchText.Replace("&&", "\\&\\&");
        }

        private static string EscapeDoubleBars(string searchText) {
            return searchText.Replace("||", "\\|\\|");
        }

        public static string ToPhraseQuery(string searchText) {
            // Gives the same result as ToExactPhraseQuery.
            return "\"" + searchText + "\"";
        }
    }
}
