using System;
using System.Windows.Input;
using System.Windows.Media;

namespace ObroRio.EasyAccess.Presentation.Common.Commands
{
    /// <summary>
    /// A command with the caption and glyphs of the navigation entry or button that shows it; the
    /// parameter it is run with is handed to both delegates.
    /// </summary>
    public class CommandViewModel : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public CommandViewModel(Action<object> execute, Func<object, bool> canExecute)
            : this(null, execute, canExecute)
        {
        }

        public CommandViewModel(string caption, Action<object> execute, Func<object, bool> canExecute)
        {
            this.Caption = caption;
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public string Caption { get; set; }

        public ImageSource SmallGlyph { get; set; }

        public ImageSource LargeGlyph { get; set; }

        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
