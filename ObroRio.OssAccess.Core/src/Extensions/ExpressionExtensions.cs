/*
 * Recovers the object that owns a property from a lambda such as () => vm.Name by compiling and
 * running the lambda's inner member access.
 */
using System.Linq.Expressions;

using ObroRio.OssAccess.Core.Modularity;

namespace ObroRio.OssAccess.Core.Extensions;

public static class ExpressionExtensions
{
    public static object? GetRootObject<T>(this Expression<Func<T>> expression) where T : class
    {
        if (expression.Body is MemberExpression { Expression: MemberExpression rootModelExpression })
            return Expression.Lambda(rootModelExpression).Compile().DynamicInvoke();

        // The result is null when the accessed member sits directly on a constant, parameter or
        // static type rather than on another member.
        return null;
    }
}
