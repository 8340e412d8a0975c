// Stand-in for MvvmBlazor, which no registry here serves: only the members the project calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MvvmBlazor.ViewModel;

namespace MvvmBlazor.Components
{
    /// <summary>
    /// A component that re-renders when a value read through <see cref="Bind{TViewModel,TValue}"/>
    /// changes: the property's PropertyChanged, or a CollectionChanged of the value itself.
    /// </summary>
    public abstract class MvvmComponentBase : ComponentBase, IDisposable
    {
        private readonly Dictionary<INotifyPropertyChanged, HashSet<string>> boundProperties = new Dictionary<INotifyPropertyChanged, HashSet<string>>();
        private readonly HashSet<INotifyCollectionChanged> boundCollections = new HashSet<INotifyCollectionChanged>();

        protected TValue Bind<TViewModel, TValue>(TViewModel viewModel, Expression<Func<TViewModel, TValue>> property)
            where TViewModel : INotifyPropertyChanged
        {
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));
            if (!(property.Body is MemberExpression member) || !(member.Member is PropertyInfo propertyInfo))
                throw new ArgumentException("The expression must name a property of the view model, e.g. vm => vm.Title.", nameof(property));

            if (!boundProperties.TryGetValue(viewModel, out var names))
            {
                names = new HashSet<string>();
                boundProperties[viewModel] = names;
                viewModel.PropertyChanged += OnBoundPropertyChanged;
            }
            names.Add(propertyInfo.Name);

            var value = (TValue)propertyInfo.GetValue(viewModel)!;
            if (value is INotifyCollectionChanged collection && boundCollections.Add(collection))
                collection.CollectionChanged += OnBoundCollectionChanged;
            return value;
        }

        private void OnBoundPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is INotifyPropertyChanged viewModel && boundProperties.TryGetValue(viewModel, out var names)
                && (string.IsNullOrEmpty(e.PropertyName) || names.Contains(e.PropertyName)))
                Rerender();
        }

        private void OnBoundCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => Rerender();

        /// <summary>Safe from any thread: the render runs on the component's dispatcher.</summary>
        protected void Rerender() => _ = InvokeAsync(StateHasChanged);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) return;
            foreach (var viewModel in boundProperties.Keys) viewModel.PropertyChanged -= OnBoundPropertyChanged;
            foreach (var collection in boundCollections) collection.CollectionChanged -= OnBoundCollectionChanged;
            boundProperties.Clear();
            boundCollections.Clear();
        }
    }

    /// <summary>
    /// A view bound to a <typeparamref name="TViewModel"/> (its <see cref="BindingContext"/>, taken from
    /// the services unless set before initialization). It forwards its lifecycle to the view model and,
    /// before the view model's OnInitialized and each OnParametersSet, copies the view's [Parameter]
    /// properties into the view model's [Parameter] properties of the same name.
    /// </summary>
    public abstract class MvvmComponentBase<TViewModel> : MvvmComponentBase where TViewModel : ViewModelBase
    {
        [Inject] private IServiceProvider ServiceProvider { get; set; } = default!;

        private TViewModel? subscribedViewModel;

        public TViewModel BindingContext { get; set; } = default!;

        protected TValue Bind<TValue>(Expression<Func<TViewModel, TValue>> property) => Bind(BindingContext, property);

        // Taken from the services no earlier than this: the program's views inject their view
        // model and hand it over here, and one taken before would be a second instance, without
        // the page's parameters and still subscribed to the events.
        protected override void OnInitialized()
        {
            BindingContext ??= ServiceProvider.GetRequiredService<TViewModel>();
            if (!ReferenceEquals(subscribedViewModel, BindingContext))
            {
                if (subscribedViewModel != null) subscribedViewModel.RenderRequested -= Rerender;
                subscribedViewModel = BindingContext;
                subscribedViewModel.RenderRequested += Rerender;
            }
            CopyParameters();
            BindingContext.OnInitialized();
        }

        protected override Task OnInitializedAsync() => BindingContext.OnInitializedAsync();

        protected override void OnParametersSet()
        {
            CopyParameters();
            BindingContext.OnParametersSet();
        }

        protected override Task OnParametersSetAsync() => BindingContext.OnParametersSetAsync();

        protected override bool ShouldRender() => BindingContext.ShouldRender();

        protected override void OnAfterRender(bool firstRender) => BindingContext.OnAfterRender(firstRender);

        protected override Task OnAfterRenderAsync(bool firstRender) => BindingContext.OnAfterRenderAsync(firstRender);

        private void CopyParameters()
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var viewModelProperties = BindingContext.GetType().GetProperties(flags)
                .Where(p => p.CanWrite && p.IsDefined(typeof(ParameterAttribute), true))
                .GroupBy(p => p.Name)
                .ToDictionary(g => g.Key, g => g.First());
            foreach (var viewProperty in GetType().GetProperties(flags))
            {
                if (!viewProperty.CanRead || !viewProperty.IsDefined(typeof(ParameterAttribute), true)) continue;
                if (!viewModelProperties.TryGetValue(viewProperty.Name, out var target)) continue;
                var value = viewProperty.GetValue(this);
                if (value == null || target.PropertyType.IsInstanceOfType(value))
                    target.SetValue(BindingContext, value);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && subscribedViewModel != null)
            {
                subscribedViewModel.RenderRequested -= Rerender;
                subscribedViewModel = null;
            }
            base.Dispose(disposing);
        }
    }
}
