// Stand-in for Prism.Commands (Prism.Core), which no registry here serves: only the members the project calls.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raised on the caller's thread here; Prism instead posts it to the synchronization
        /// context that was current when the command was built, if it is raised from another
        /// context.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

        void ICommand.Execute(object parameter) => Execute(parameter);

        protected abstract bool CanExecute(object parameter);

        protected abstract void Execute(object parameter);

        /// <summary>
        /// Raises CanExecuteChanged whenever a property along the expression's member chain (e.g.
        /// () => IsEditPending or () => Data.Title) reports a change through INotifyPropertyChanged.
        /// </summary>
        protected void ObservesPropertyInternal(LambdaExpression propertyExpression)
        {
            var body = propertyExpression.Body is UnaryExpression unary ? unary.Operand : propertyExpression.Body;
            if (!(body is MemberExpression member))
                throw new ArgumentException("The expression must be a property access, e.g. () => IsBusy.", nameof(propertyExpression));
            // Owners are read once, so an intermediate object that is later replaced stays
            // observed. Prism re-attaches in that case, and it throws ArgumentException when a
            // property is observed twice; here that just subscribes again.
            for (; member != null; member = member.Expression as MemberExpression)
            {
                if (member.Expression == null) continue;
                var owner = Expression.Lambda(member.Expression).Compile().DynamicInvoke();
                if (owner is INotifyPropertyChanged notifier)
                {
                    var name = member.Member.Name;
                    notifier.PropertyChanged += (_, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) RaiseCanExecuteChanged();
                    };
                }
            }
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action executeMethod;
        private Func<bool> canExecuteMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute() => executeMethod();

        public bool CanExecute() => canExecuteMethod();

        public DelegateCommand ObservesProperty<TType>(Expression<Func<TType>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        /// <summary>The expression becomes the can-execute condition and is observed like ObservesProperty.</summary>
        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            canExecuteMethod = canExecuteExpression.Compile();
            ObservesPropertyInternal(canExecuteExpression);
            return this;
        }

        protected override bool CanExecute(object parameter) => CanExecute();

        protected override void Execute(object parameter) => Execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true) { }

        /// <summary>
        /// Prism throws InvalidCastException here when T is a non-nullable value type; this stub
        /// accepts any T.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute(T parameter) => executeMethod(parameter);

        public bool CanExecute(T parameter) => canExecuteMethod(parameter);

        public DelegateCommand<T> ObservesProperty<TType>(Expression<Func<TType>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        protected override bool CanExecute(object parameter) => CanExecute((T)parameter);

        protected override void Execute(object parameter) => Execute((T)parameter);
    }
}
