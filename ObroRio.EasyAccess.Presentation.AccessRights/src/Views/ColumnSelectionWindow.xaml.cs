/*
 * Describes one export column: a title plus a function that reads the column's value from a row of
 * type T.
 */
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.AccessRights.Views {
  public class ExportColumn<T> {
    private readonly System.Func<T, object> getter;

    public ExportColumn(string title, System.Func<T, object> getter) {
      this.Title = title;
      this.getter = getter;
    }

    public string Title { get; }

    public object GetValue(T rowData) {
      return this.getter.Invoke(rowData);
    }
  }
}
