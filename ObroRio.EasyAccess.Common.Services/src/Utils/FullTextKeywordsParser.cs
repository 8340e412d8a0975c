using System;
using System.Collections.Generic;
using System.Text;

namespace ObroRio.EasyAccess.Common.Services.Utils
{
    /// <summary>
    /// Builds the Fulltext Contains predicate clause for SQL server queries 
    /// a string with key words seperated by spaces. It supports following keywords:
    /// <para>and, or, not, near</para>
    /// </summary>
    public class FullTextKeywordsParser
    {
        /// <summary>
        /// Wraps each keyword so words containing spaces stay one term in the CONTAINS clause.
        /// </summary>
        private const char QuotationMark = '"';
        /// <summary>
        /// Added after the keyword to ask for a prefix match; asterisks typed by the user are
        /// dropped while parsing.
        /// </summary>
        private const char Asterisk = '*';

        /// <summary>
        /// Default Ctor.
        /// </summary>
        public FullTextKeywordsParser()
        {
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="keywords">String of keywords.</param>
        public FullTextKeywordsParser(string keywords)
        {
            this.Keywords = keywords;
        }

        /// <summary>
        /// Gets or sets the keywords string.
        /// </summary>
        public string Keywords { get; set; }

        /// <summary>
        /// Builds the fulltext condition predicate for SQL Server queries.
        /// </summary>
        /// <returns>Predicate as string.</returns>
        public string BuildFullTextCondition()
        {
            // Null, empty or whitespace-only input yields null rather than an empty string, so
            // callers can skip the condition.
            if (string.IsNullOrWhiteSpace(this.Keywords))
                return null;
            
            Tuple<string, bool>[] keywords = ParseKeywords();

            StringBuilder builder = new StringBuilder();

            // Holds the operator seen since the last term; it is used by the next term and then
            // reset, so "a OR OR b" keeps only one OR.
            string nextBinaryOperator = null;

            foreach (var keyword in keywords)
            {
                // Quoted terms are appended as typed with no prefix wildcard and are never read as
                // operators, so "and" in quotes is a search word.
                if (keyword.Item2)
                {
                    // it is an explicit keyword
                    AppendCondition(builder, 
                        nextBinaryOperator,
                        keyword.Item1, 
                        false);

                    nextBinaryOperator = null;
                }
                else if (string.Equals(keyword.Item1, "AND", StringComparison.OrdinalIgnoreCase))
                {
                    nextBinaryOperator = "AND";
                }
                else if (string.Equals(keyword.Item1, "OR", StringComparison.OrdinalIgnoreCase))
                {
                    nextBinaryOperator = "OR";
                }
                else if (string.Equals(keyword.Item1, "NOT", StringComparison.OrdinalIgnoreCase))
                {
                    // NOT is written as AND NOT because CONTAINS only accepts NOT as part of a
                    // binary operator.
                    nextBinaryOperator = "AND NOT";
                }
                else if (string.Equals(keyword.Item1, "NEAR", StringComparison.OrdinalIgnoreCase))
                {
                    nextBinaryOperator = "NEAR";
                }
                else
                {
                    // Unquoted words become prefix searches, e.g. door becomes "door*".
                    AppendCondition(builder, 
                        nextBinaryOperator,
                        keyword.Item1, 
                        true);

                    nextBinaryOperator = null;
                }
            }

            // An input of only operators gives an empty string, not null, and a trailing operator
            // is dropped.
            return builder.ToString();
        }

        /// <summary>
        /// Splits the input into terms; Item2 is true when the term came from inside quotes.
        /// </summary>
        private Tuple<string, bool>[] ParseKeywords() // word, explicit
        {
            // Documentation: https://msdn.microsoft.com/de-de/library/jj163343.aspx
            // contains is like match but on word level
            // x* -> word match, wilcard
            // "word*" -> wildcard
            // "x" -> exact word match
            // AND -> and
            // OR -> or
            // NOT -> not
            // NEAR/proximity search -> https://msdn.microsoft.com/de-de/library/jj126206.aspx

            StringBuilder wordBuilder = new StringBuilder(20);
            var results = new List<Tuple<string, bool>>();

            bool isInExplicitBlock = false;

            for (int i = 0; i < this.Keywords.Length; i++)
            {
                var current = this.Keywords[i];

                if (char.IsWhiteSpace(current))
                {
                    // Inside quotes whitespace is kept as part of the phrase; outside it ends the
                    // current word, and runs of spaces add nothing.
                    if (isInExplicitBlock)
                    {
                        // whitespaces only permitted in explicit block
                        wordBuilder.Append(current);
                    }
                    else if (wordBuilder.Length > 0)
                    {
                        // keyword break
                        results.Add(new Tuple<string, bool>(wordBuilder.ToString(), isInExplicitBlock));
                        wordBuilder.Clear();
                    }
                }
                else if (current == QuotationMark)
                {
                    // quotation mark

                    // check if a keyword is currently being built and if we are not in the explicit block yet
                    if (wordBuilder.Length > 0)
                    {
                        // A quote ends the current word at once, so abc"def" gives two terms, abc
                        // unquoted and def quoted.
                        results.Add(new Tuple<string, bool>(wordBuilder.ToString(), isInExplicitBlock));
                        wordBuilder.Clear();
                    }

                    // Quotes toggle, so an unclosed quote makes the rest of the input one quoted
                    // term.
                    isInExplicitBlock = !isInExplicitBlock;
                }
                else if (current == Asterisk)
                { }
                else
                {
                    wordBuilder.Append(current);
                }
            }

            // Flushes the last word; inside an unclosed quote it is still marked as quoted.
            if (wordBuilder.Length > 0)
            {
                results.Add(new Tuple<string, bool>(wordBuilder.ToString(), isInExplicitBlock));
            }

            return results.ToArray();
        }

        private static void AppendCondition(StringBuilder builder, string binaryOperator, string keyword, bool prefixSearch)
        {
            // append space and binary operator, but not for the first element
            if (builder.Length != 0)
            {
                builder.Append(' ');
                // Without an explicit operator, neighbouring terms are joined with AND, e.g. "a*"
                // AND "b*".
                builder.Append(binaryOperator ?? "AND");
                builder.Append(' ');
            }

            builder.Append(QuotationMark);
            // The keyword is inserted as is; a quote can never be part of it because the parser
            // strips quotes.
            builder.Append(keyword);

            if (prefixSearch)
            {
                builder.Append(Asterisk);
            }

            builder.Append(QuotationMark);
        }
    }
}
