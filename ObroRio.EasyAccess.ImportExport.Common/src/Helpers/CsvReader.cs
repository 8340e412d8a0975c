/*
 * Reads a delimited text file into arrays of fields and guesses the delimiter from the first line.
 * Whichever of comma, tab, semicolon or pipe appears first in that line is used for the whole
 * file. If the line is empty, holds none of them, or cannot be read, a comma is used.
 * TextFieldParser does the actual splitting, and rows that are a single field wrapped in "#" are
 * dropped.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.VisualBasic.FileIO;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class CsvReader
    {
        private readonly string filePath;
        private readonly char[] delimiters;

        public CsvReader(string filePath)
        {
            this.filePath = filePath;
            this.delimiters = new[] { ',', '\t', ';', '|' };
        }

        public List<string[]> GetRows()
        {
            var rows = new List<string[]>();

            // This local list overrides the field of the same name and is what the parser
            // receives.
            string[] delimiters = { "," };
            // Determine the file delimiter
            try
            {
                string firstLine;
                using (var reader = new StreamReader(this.filePath, Encoding.Default))
                {
                    firstLine = reader.ReadLine();
                }

                // For "Id;Name,First" the semicolon wins, because it comes before the comma.
                var delimiter = this.GetDelimiterFromRow(firstLine);

                if (delimiter != null)
                {
                    delimiters = new[] { delimiter };
                }
            }
            catch
            {
                // Just use "," as delimiter
            }

            // Read data
            using (var parser = new TextFieldParser(this.filePath, Encoding.Default))
            {
                parser.Delimiters = delimiters;

                while (!parser.EndOfData)
                {
                    var row = parser.ReadFields();
                    // "# note #" read as one field is dropped, but "#a#,b" is kept because it
                    // splits into two fields.
                    if (row != null && !IsCommentRow(row))
                    {
                        rows.Add(row);
                    }
                }
            }

            return rows;
        }

        private static bool IsCommentRow(string[] fields)
        {
            if (fields.Length == 1 && fields[0].Trim().StartsWith("#") && fields[0].Trim().EndsWith("#"))
            {
                return true;
            }
            return false;
        }

        private string GetDelimiterFromRow(string row)
        {
            if (string.IsNullOrEmpty(row))
            {
                return null;
            }

            var index = row.IndexOfAny(this.delimiters);
            if (index <= -1)
            {
                return null;
            }

            // Returns the single character found as a one-character string.
            return row[index].ToString(CultureInfo.InvariantCulture);
        }
    }
}
