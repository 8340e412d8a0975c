// Stand-in for Blazored.FluentValidation, which no registry here serves: only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Blazored.FluentValidation
{
    /// <summary>
    /// Validates the model of the cascading <see cref="EditContext"/> with a FluentValidation
    /// validator and puts the failures into the EditContext, where ValidationMessage and
    /// ValidationSummary show them. Validation runs on submit (validation requested), on every field
    /// change (messages of that field are replaced) and on <see cref="Validate"/>.
    /// The validator is the <see cref="Validator"/> parameter or, without it, the
    /// <c>IValidator&lt;TModel&gt;</c> registered for the model's type; assemblies are not scanned.
    /// </summary>
    public class FluentValidationValidator : ComponentBase, IDisposable
    {
        private static readonly Regex IndexerSegment = new Regex(@"^(?<name>[^\[]*)\[(?<index>[^\]]+)\]$");

        private ValidationMessageStore? messages;
        private EditContext? subscribedContext;

        [CascadingParameter] private EditContext? CurrentEditContext { get; set; }

        [Inject] private IServiceProvider ServiceProvider { get; set; } = default!;

        [Parameter] public IValidator? Validator { get; set; }

        /// <summary>Accepted for compatibility: this stand-in never scans assemblies.</summary>
        [Parameter] public bool DisableAssemblyScanning { get; set; }

        protected override void OnInitialized()
        {
            if (CurrentEditContext == null)
                throw new InvalidOperationException($"{nameof(FluentValidationValidator)} requires a cascading EditContext, e.g. inside an EditForm.");

            subscribedContext = CurrentEditContext;
            messages = new ValidationMessageStore(subscribedContext);
            subscribedContext.OnValidationRequested += OnValidationRequested;
            subscribedContext.OnFieldChanged += OnFieldChanged;
        }

        /// <summary>
        /// Validates the whole model with the given rule-set options, e.g.
        /// <c>options =&gt; options.IncludeRulesNotInRuleSet()</c>, replaces all messages and tells
        /// whether the model is valid.
        /// </summary>
        public bool Validate(Action<ValidationStrategy<object>>? options = null)
        {
            var result = ValidateModel(options);
            messages!.Clear();
            AddFailures(result.Errors, null);
            subscribedContext!.NotifyValidationStateChanged();
            return result.IsValid;
        }

        private void OnValidationRequested(object? sender, ValidationRequestedEventArgs e) => Validate();

        private void OnFieldChanged(object? sender, FieldChangedEventArgs e)
        {
            var result = ValidateModel(null);
            messages!.Clear(e.FieldIdentifier);
            AddFailures(result.Errors, e.FieldIdentifier);
            subscribedContext!.NotifyValidationStateChanged();
        }

        private ValidationResult ValidateModel(Action<ValidationStrategy<object>>? options)
        {
            var model = subscribedContext!.Model;
            var context = options == null
                ? new ValidationContext<object>(model)
                : ValidationContext<object>.CreateWithOptions(model, options);
            return GetValidator(model.GetType()).Validate(context);
        }

        private IValidator GetValidator(Type modelType)
        {
            if (Validator != null) return Validator;
            Validator = ServiceProvider.GetService(typeof(IValidator<>).MakeGenericType(modelType)) as IValidator;
            return Validator ?? throw new InvalidOperationException(
                $"No validator for {modelType.FullName}: pass one in the Validator parameter or register IValidator<{modelType.Name}>.");
        }

        /// <summary>Adds each failure under the field its property path names; with onlyField set, only that field's.</summary>
        private void AddFailures(IEnumerable<ValidationFailure> failures, FieldIdentifier? onlyField)
        {
            foreach (var failure in failures)
            {
                var field = ToFieldIdentifier(subscribedContext!.Model, failure.PropertyName);
                if (field == null || (onlyField.HasValue && !field.Value.Equals(onlyField.Value))) continue;
                messages!.Add(field.Value, failure.ErrorMessage);
            }
        }

        /// <summary>
        /// Follows a path such as "Data.Title" or "Rows[2].Name" from the model to the object that
        /// owns the last property. Null along the way gives no field.
        /// </summary>
        private static FieldIdentifier? ToFieldIdentifier(object model, string propertyPath)
        {
            if (string.IsNullOrEmpty(propertyPath)) return new FieldIdentifier(model, string.Empty);
            var segments = propertyPath.Split('.');
            object? owner = model;
            for (var i = 0; i < segments.Length - 1 && owner != null; i++)
            {
                var match = IndexerSegment.Match(segments[i]);
                owner = match.Success
                    ? ElementAt(GetProperty(owner, match.Groups["name"].Value), match.Groups["index"].Value)
                    : GetProperty(owner, segments[i]);
            }
            return owner == null ? null : new FieldIdentifier(owner, segments[^1]);
        }

        private static object? GetProperty(object? owner, string name)
        {
            if (owner == null || name.Length == 0) return owner;
            return owner.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(owner);
        }

        private static object? ElementAt(object? collection, string index)
        {
            if (collection is IDictionary dictionary) return dictionary.Contains(index) ? dictionary[index] : null;
            if (collection is IEnumerable enumerable && int.TryParse(index, out var position))
                return enumerable.Cast<object?>().Skip(position).FirstOrDefault();
            return null;
        }

        public void Dispose()
        {
            if (subscribedContext == null) return;
            subscribedContext.OnValidationRequested -= OnValidationRequested;
            subscribedContext.OnFieldChanged -= OnFieldChanged;
        }
    }
}
