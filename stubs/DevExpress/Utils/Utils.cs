// Stand-in for DevExpress 17.2 utilities (DevExpress.Utils, DevExpress.Utils.Extensions,
// DevExpress.Mvvm.Native): resource URIs and the small LINQ-style helpers the project calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DevExpress.Utils
{
    public static class AssemblyHelper
    {
        /// <summary>The pack URI of a resource compiled into the assembly, e.g. Images/x.png.</summary>
        public static Uri GetResourceUri(Assembly assembly, string path)
        {
            return new Uri(string.Format("pack://application:,,,/{0};component/{1}",
                assembly.GetName().Name, path.TrimStart('/')), UriKind.Absolute);
        }
    }
}

namespace DevExpress.Utils.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }
    }
}

namespace DevExpress.Mvvm.Native
{
    public static class MayBe
    {
        /// <summary>evaluator(input), or null when input is null.</summary>
        public static TResult With<TInput, TResult>(this TInput input, Func<TInput, TResult> evaluator)
            where TInput : class
            where TResult : class
        {
            return input == null ? null : evaluator(input);
        }
    }

    public static class LinqExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }
    }
}
