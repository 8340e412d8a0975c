/*
 * Base class for MvvmBlazor view models that keeps property values in a name-keyed dictionary and
 * raises OnPropertyChanged only when a stored value really changes. It splits the parameter-set
 * lifecycle into overridable hooks told whether the call is the first one. A helper runs work on
 * the thread pool and then continues on the caller's synchronization context. It also carries the
 * standard dispose pattern.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using MvvmBlazor.ViewModel;

namespace ObroRio.OssAccess.Presentation.Common.ViewModels;

public abstract class ViewModel : ViewModelBase, IDisposable
{
  /// <summary>
  /// A missing key reads back as default(T), so properties need no initialization.
  /// </summary>
  private readonly Dictionary<string, object?> propertyValueStorage = new();
  private bool disposed;

  /// <summary>
  /// The sync and async hooks each keep their own flag, since each is called independently.
  /// </summary>
  private bool firstOnParametersSet = true;

  private bool firstOnParametersSetAsync = true;

  protected ViewModel()
  {
  }
  ~ViewModel()
  {
    Dispose(false);
  }

  public Action? RefreshView { get; set; }

  public void Dispose()
  {
    // Do not change the code in this method. Put clean-up code in Dispose(bool disposing)
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  public override async Task OnParametersSetAsync()
  {
    // The flag is cleared only after the override completes, so if the override throws, the next
    // call is treated as first again.
    await OnParametersSetAsync(firstOnParametersSetAsync);
    firstOnParametersSetAsync = false;
    await base.OnParametersSetAsync();
  }
  public override void OnParametersSet()
  {
    OnParametersSet(firstOnParametersSet);
    firstOnParametersSet = false;
    base.OnParametersSet();
  }

  protected virtual void OnParametersSet(bool firstParametersSet)
  {
  }
  protected virtual Task OnParametersSetAsync(bool firstParametersSet)
  {
    return Task.FromResult(true);
  }

  /// <summary>
  /// asyncPart runs on the default (thread-pool) scheduler. The continuation runs on the scheduler
  /// of the current synchronization context, so followUpPart can update view state. The awaited
  /// task is that continuation, so exceptions rethrown in it reach the caller.
  /// </summary>
  protected async Task RunAsyncAndContinue<TResult>(Func<TResult> asyncPart, Action<TResult> followUpPart,
    Action<Exception>? exceptionHandler = null, CancellationToken? cancellationToken = default)
  {
    await Task.Factory.StartNew(asyncPart, cancellationToken ?? CancellationToken.None
      , TaskCreationOptions.None, TaskScheduler.Default).ContinueWith(result =>
    {
      if (result != null && result.IsFaulted && result.Exception != null)
      {
        // Flatten unwraps nested AggregateExceptions, and only the first inner exception is passed
        // on.
        var ex = result.Exception.Flatten()
          .InnerExceptions.First();
        if (exceptionHandler != null)
          exceptionHandler(ex);
        else
          throw ex;
      }
      else
      {
        try
        {
          // A canceled task also takes this branch; reading Result then throws, and the catch
          // below handles that.
          followUpPart(result!.Result);
        }
        catch (Exception ex)
        {
          if (exceptionHandler != null)
            exceptionHandler(ex);
          else
            throw;
        }
      }

      return Task.CompletedTask;
    }, cancellationToken ?? CancellationToken.None, TaskContinuationOptions.None,
      TaskScheduler.FromCurrentSynchronizationContext());
  }

  protected virtual void Dispose(bool disposing)
  {
    // Repeated calls are no-ops.
    if (disposed) return;
    disposed = true;
  }

  protected void SetValue<T>(T value, [CallerMemberName] string? propertyName = null)
  {
    if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));

    // An unset int property reads as 0, so SetValue(0) stores nothing and raises no notification.
    if (!Equals(GetValue<T>(propertyName), value))
    {
      propertyValueStorage[propertyName] = value;
      OnPropertyChanged(propertyName);
    }
  }

  protected void SetValue<T>(Expression<Func<T>> property, T value)
  {
    // This is null only when the argument itself is null.
    var lambdaExpression = property as LambdaExpression;
    if (lambdaExpression == null)
    {
      throw new ArgumentException("Invalid lambda expression", new Exception(
          "Lambda expression return value can't be null"));
    }

    string propertyName = GetPropertyName(lambdaExpression);

    if (!Equals(GetValue<T>(propertyName), value))
    {
      propertyValueStorage[propertyName] = value;
      OnPropertyChanged(propertyName);
    }
  }

  protected T? GetValue<T>(Expression<Func<T>> property)
  {
    var lambdaExpression = property as LambdaExpression;
    if (lambdaExpression == null)
    {
      throw new ArgumentException("Invalid lambda expression", new Exception(
          "Lambda expression return value can't be null"));
    }

    string propertyName = GetPropertyName(lambdaExpression);
    return GetValue<T>(propertyName);
  }

  protected T? GetValue<T>([CallerMemberName] string? propertyName = null)
  {
    if (propertyValueStorage?.TryGetValue(propertyName!, out var value) ?? false)
    {

      // A value stored under this name with an incompatible type makes this cast throw.
      return (T)value!;
    }

    return default;
  }


  private string GetPropertyName(LambdaExpression lambdaExpression)
  {
    // A conversion such as () => (object)Count wraps the member access in a UnaryExpression, so it
    // is unwrapped here.
    UnaryExpression? unaryExpression = lambdaExpression.Body as UnaryExpression;
    MemberExpression? memberExpression;

    if (unaryExpression != null)
    {
      memberExpression = unaryExpression.Operand as MemberExpression;

    }
    else
    {
      memberExpression = lambdaExpression.Body as MemberExpression;
    }

    if (memberExpression != null)
    {
      return memberExpression.Member.Name;
    }

    // Bodies that are not member accesses, such as () => 5, all map to this same empty key.
    return string.Empty;
  }

}
