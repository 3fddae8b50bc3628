using System;
using System.Text.RegularExpressions;

namespace LuceneUtils {
    /// <summary>
    /// Checks the syntax of Lucene query strings.
    /// </summary>
    public class QueryValidator {
        private bool _WildcardCaseInsensitive = true;
        private bool _AlertUser = true;

        public bool WildcardCaseInsensitive {
            get { return _WildcardCaseInsensitive; }
            set { _WildcardCaseInsensitive = value; }
        }
        public bool AlertUser {
            get { return _AlertUser; }
            set { _AlertUser = value; }
        }

        public bool CheckLuceneQuery(string queryString) {
            return CheckLuceneQueryValue(queryString);
        }

        public bool CheckLuceneQueryValue(string queryString) {
            // Null and empty strings both fail before any pattern is applied.
            if ((queryString == null) || (queryString.Length == 0)) {
                // Empty queries are rejected.
                return false;
            }

            // Each later check gets the result of this step, not the raw query text.
            queryString = RemoveEscapes(queryString);
            if (!CheckAllowedCharacters(queryString)) return false;
            if (!CheckAsterisk(queryString)) return false;
            if (!CheckAmpersands(queryString)) return false;
            if (!CheckCaret(queryString)) return false;
            if (!CheckSquiggle(queryString)) return false;
            if (!CheckExclamationMark(queryString)) return false;
            if (!CheckQuestionMark(queryString)) return false;
            if (!CheckParentheses(queryString)) return false;
            if (!CheckPlusMinus(queryString)) return false;
            if (!CheckANDORNOT(queryString)) return false;
            if (!CheckQuotes(queryString)) return false;
            if (!CheckColon(queryString)) return false;

            // Change the wildcard to lower case, if the wildcard is active
            if (WildcardCaseInsensitive && queryString.IndexOf("*") != -1) {
                int index = queryString.IndexOf(':');

                if (index == -1) {
                    queryString = queryString.ToLower();
                }
                else {
                    // This is a fielded search query
                    queryString = queryString.Substring(0, index) + queryString.Substring(index).ToLower();
                }
            }

            return true;
        }


        private string RemoveEscapes(string queryString) {
            Regex regex = new Regex(@"\\.");
            return regex.Replace(queryString, "");
        }

        private bool CheckAllowedCharacters(string queryString) {
            string pattern = @"[^a-zA-Z0-9_+\-:.()\""*?&|!{}\[\]\^~\\@#/$%'= ]";
            // The check fails when the pattern matches, so a match here rejects the query.
            return !ContainsMatch(pattern, queryString);
        }

        private bool CheckAsterisk(string queryString) {
            string pattern = @"^[\*]*$|[\s]\*|^\*[^\s]";
            return !ContainsMatch(pattern, queryString);
        }

        private static bool ContainsMatch(string pattern, string queryString, out int matchCount) {
            Regex regex = new Regex(pattern);
            MatchCollection matches = regex.Matches(queryString);
            matchCount = 0;
            // Also reports how many matches there are, which CheckQuotes uses to test for an even
            // count.
            if ((matches != null) && (matches.Count > 0)) {
                matchCount = matches.Count;
                return true;
            }
            return false;
        }

        private static bool ContainsMatch(string pattern, string queryString) {
            int tempInt = 0;
            return ContainsMatch(pattern, queryString, out tempInt);
        }

        private bool CheckAmpersands(string queryString) {
            // "a&&b&&c" is legal query
            string pattern = @"[&]{2}";
            if (ContainsMatch(pattern, queryString)) {
                pattern = @"^([a-zA-Z0-9_+\-:.()\""*?&|!{}\[\]\^~\\@#/$%'=]+( && )?[a-zA-Z0-9_+\-:.()\""*?|!{}\[\]\^~\\@#/$%'=]+[ ]*)+$";
                if (!ContainsMatch(pattern, queryString)) return false;
            }
            return true;
        }

        /// <summary>
        /// Checks that a caret operator is formatted correctly.
        /// </summary>
        private bool CheckCaret(string queryString) {
            // Regxp of caret not followed by any number
            string pattern = @"[^\\]\^([^\s]*[^0-9.]+)|[^\\]\^$";
            return !ContainsMatch(pattern, queryString);
        }

        /// <summary>
        /// Checks that a squiggle/tilde operator is followed by a number.
        /// </summary>
        private bool CheckSquiggle(string queryString) {
            // Regexp of squiggle not followed by a number anywhere in the string 
            string pattern = @"[^\\]~[^\s]*[^0-9\s]+";
            return !ContainsMatch(pattern, queryString);
        }

        /// <summary>
        /// Checks to make sure an exclamation point is used correctly.
        /// </summary>
        private bool CheckExclamationMark(string queryString) {
            // From highlighter QueryTermExtractor.GetTerms, query can have one "!" only
            string pattern = @"^[^!]*$|^([a-zA-Z0-9_+\-:.()\""*?&|!{}\[\]\^~\\@#/$%'=]+( ! )?[a-zA-Z0-9_+\-:.()\""*?&|!{}\[\]\^~\\@#/$%'=]+[ ]*)+$";
            return ContainsMatch(pattern, queryString);
        }

        /// <summary>
        /// Checks to make sure a question mark is used correctly.
        /// </summary>
        private bool CheckQuestionMark(string queryString) {
            string pattern = @"^(\?)|([^a-zA-Z0-9_+\-:.()\""*?&|!{}\[\]\^~\\@#/$%'=]\?+)";
            return !ContainsMatch(pattern, queryString);
        }

        /// <summary>
        /// Checks that parentheses are balanced and used correctly
        /// </summary>
        private bool CheckParentheses(string queryString) {
            bool hasOpenParentheses = false;
            bool hasEndingParentheses = false;

            string openRegExp = @"[(]";
            string endingRegExp = @"[)]";

            // Check to see if there are opened or closed parentheses in the query
            if (ContainsMatch(openRegExp, queryString)) {
                hasOpenParentheses = true;
            }

            if (ContainsMatch(endingRegExp, queryString)) {
                hasEndingParentheses = true;
            }

            int openParen = Regex.Matches(queryString, openRegExp).Count;
            int closeParen = Regex.Matches(queryString, endingRegExp).Count;

            // If query has parentheses anywhere in string
            if (hasOpenParentheses || hasEndingParentheses) {
                // If paren is found at start or end of string but missing in the other end
                if ((hasOpenParentheses && !hasEndingParentheses) || (hasEndingParentheses && !hasOpenParentheses)) {
                    return false;
                }

                int totalMatchCount = openParen + closeParen;
                // If sum(opened parenthesis + closed parenthesis) is odd number
                // If the parenthesis is not evenly distributed
                if ((totalMatchCount % 2 > 0) || (openParen != closeParen)) {
                    return false;
                }

                // If open + close parenthesis are right next to each other "()"
                return !ContainsMatch(@"\(\)", queryString);
            }
            return true;
        }

        private static string Match(string pattern, string queryString) {
            Regex regex = new Regex(pattern);
            MatchCollection matches = regex.Matches(queryString);
            if ((matches != null) && (matches.Count > 0)) {
                return matches[0].ToString();
            }
            return "";
        }

        /// <summary>
        /// Checks that plus/minus operators are formatted correctly
        /// </summary>
        private bool CheckPlusMinus(string queryString) {
            string pattern = @"^[^\n+\-]*$|^([+-]?[a-zA-Z0-9_:.()\""*?&|!{}\[\]\^~\\@#/$%'=]+[ ]?)+$";
            // The result is not inverted here: the query fails when the pattern finds no match.
            return ContainsMatch(pattern, queryString);
        }

        /// <summary>
        /// Checks that AND/OR/NOT operators are formatted correctly
        /// </summary>
        private bool CheckANDORNOT(string queryString) {
            string pattern = @"AND|OR|NOT";
            if (ContainsMatch(pattern, queryString)) {
                pattern = @"^([a-zA-Z0-9_+\-:.()\""*?&|!{}\[\]\^~\\@/#$%'=]+" + @"\s*((AND )|(OR )|(AND NOT )|(NOT ))?" + @"[a-zA-Z0-9_+\-:.()\""*?&|!{}\[\]\^~\\@/#$%'=]+" + @"[ ]*)+$";
                if (!ContainsMatch(pattern, queryString)) return false;
                // An operator at the start or end of the query is rejected, e.g. "AND x" or "x
                // OR".
                pattern = @"^((AND )|(OR )|(AND NOT )|(NOT ))|((AND)|(OR)|(AND NOT )|(NOT))[ ]*$";
                if (ContainsMatch(pattern, queryString)) return false;
            }
            return true;
        }


        private bool CheckQuotes(string queryString) {
            int counted = 0;
            if (ContainsMatch(@"\""", queryString, out counted)) {
                // check balanced left and right quotes
                if (counted % 2 > 0) {
                    return false;
                }
                if (ContainsMatch("\"\"", queryString)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check that there is at least one non-colon character to the left and one non-colon character to the right of the colon operator.
        /// </summary>
        private bool CheckColon(string queryString) {
            // Regxp of colon with nothing on the left, nothing on the right, or whitespace on either side
            string pattern = @"[^\\\s]:[\s]|[^\\\s]:$|[\s][^\\]?:|^[^\\\s]?:";
            return !ContainsMatch(pattern, queryString);
        }
    }
}
