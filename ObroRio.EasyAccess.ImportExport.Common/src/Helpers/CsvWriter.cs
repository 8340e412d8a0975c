/*
 * A StreamWriter that writes rows of fields separated by Delimiter and quotes fields when needed.
 * Each field first has its quote characters doubled. The whole field is then wrapped in quotes if
 * it contains a newline character, the delimiter or the quote, or if it starts with CommentToken.
 * Setting Delimiter or Quote rebuilds the set of quotable characters, so the set always matches
 * the current settings. The defaults are a comma, a double quote and "## ", and WriteComment
 * writes the token followed by unescaped text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class CsvWriter : StreamWriter
    {
        private char delimiter;
        private char quote;
        private string singleQuote;
        private string doubleQuote;
        /// <summary>
        /// Holds the characters of Environment.NewLine plus the current delimiter and quote; any of
        /// them in a field forces quoting.
        /// </summary>
        private List<char> quotableCharacters;
        private string commentToken;

        public char Delimiter
        {
            get { return this.delimiter; }
            set
            {
                this.delimiter = value;
                this.ResetQuotableCharacters();
            }
        }

        public char Quote
        {
            get { return this.quote; }
            set
            {
                this.quote = value;
                this.singleQuote = value.ToString(CultureInfo.InvariantCulture);
                // Escape sequence for the quote: with '"' the field text a"b becomes a""b.
                this.doubleQuote = this.singleQuote + this.singleQuote;
                this.ResetQuotableCharacters();
            }
        }

        public string CommentToken
        {
            get { return this.commentToken; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (value.Length == 0)
                {
                    throw new ArgumentException("Value must not be empty");
                }

                this.commentToken = value;
            }
        }
        /// <summary>
        /// Reset quotable character collection based on the delimiter and quote settings
        /// </summary>
        private void ResetQuotableCharacters()
        {
            // Built fresh each time so a previous delimiter or quote does not stay in the set.
            this.quotableCharacters = new List<char>();
            this.quotableCharacters.AddRange(Environment.NewLine.ToCharArray());
            this.quotableCharacters.Add(this.delimiter);
            this.quotableCharacters.Add(this.quote);
        }

        public CsvWriter(string path, bool append, Encoding encoding)
            : base(path, append, encoding)
        {
            // Set defaults
            this.Delimiter = ',';
            // Set after Delimiter, so this rebuild is the one that holds both real values.
            this.Quote = '\"';
            // Must be non-null before any field is written, because AddQuotesIfRequired calls
            // StartsWith on it.
            this.CommentToken = "## ";
        }

        public CsvWriter(String file) : this(file, false, Encoding.UTF8) { }

        public CsvWriter(String file, Boolean append) : this(file, append, Encoding.UTF8) { }

        public void WriteLine(string[] fields)
        {
            var first = true;
            foreach (var field in fields)
            {
                // A delimiter goes before every field except the first; an empty array writes only
                // a line break.
                this.WriteField(first, field);
                first = false;
            }
            // The base StreamWriter.WriteLine ends the row.
            this.WriteLine();
        }
        
        private void WriteField(Boolean first, String field)
        {
            if (!first)
            {
                this.Write(this.delimiter);
            }
            this.WritePreparedField(field);
        }

        private void WritePreparedField(String field)
        {
            // Prepare field
            var outString = this.PrepareField(field);
            this.Write(outString);
        }

        private string PrepareField(string field)
        {
            if (field == null)
            {
                // A null field is written as an empty, unquoted field.
                return string.Empty;
            }
            // Doubling happens first, so He said "hi" is written as "He said ""hi""".
            var outString = this.DoubleQuotes(field);

            return this.AddQuotesIfRequired(outString);
        }

        private string DoubleQuotes(string field)
        {
            return field.Replace(this.singleQuote, this.doubleQuote);
        }

        private String AddQuotesIfRequired(String field)
        {
            foreach (var item in this.quotableCharacters)
            {
                // A field starting with the comment token is quoted even when it has no special
                // characters.
                if (field.StartsWith(commentToken) || field.Contains(item))
                {
                    return string.Format("{0}{1}{0}", this.quote, field);
                }
            }
            return field;
        }

        public void WriteComment(String comment)
        {
            // The comment text is written as is, without doubling or quoting.
            this.Write(commentToken);
            this.WriteLine(comment);
        }
    }
}
