namespace ObroRio.EasyAccess.Presentation.AccessRights.Views
{
    /// <summary>
    /// Grid filter interface.
    /// </summary>
    internal interface IGridFilter
    {
        /// <summary>
        /// Gets the column count.
        /// </summary>
        /// <value>
        /// The column count.
        /// </value>
        int ColumnCount { get; }

        /// <summary>
        /// Gets the row count.
        /// </summary>
        /// <value>
        /// The row count.
        /// </value>
        int RowCount { get; }

        /// <summary>
        /// Gets the source row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>The row from matrix.</returns>
        int GetSourceRow(int row);

        /// <summary>
        /// Gets the source column.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns>The column from matrix.</returns>
        int GetSourceColumn(int column);
    }
}
