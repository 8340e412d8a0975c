/*
 * Carries one search result: an id, a table name, a column name and a value set by the
 * four-argument constructor, plus localized table and column names that no constructor sets.
 */
namespace ObroRio.EasyAccess.Common.Services
{
    public class SearchItem
    {
        /// <summary>
        /// Leaves every property at its default: null for the strings and 0 for Id.
        /// </summary>
        public SearchItem()
        {
        }

        public SearchItem(int id, string tableName, string columnName, string value)
        {
            this.Id = id;
            this.TableName = tableName;
            this.ColumnName = columnName;
            this.Value = value;
        }

        public string LocalizedTableName { get; set; }

        public string LocalizedColumnName { get; set; }

        public string TableName { get; set; }

        public string Value { get; set; }

        public int Id { get; set; }

        public string ColumnName { get; set; }
    }
}
