namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// Names of properties taken from lambda expressions, so that renames are caught by the compiler.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// The name of the last member in the expression: <c>c =&gt; c.StartDate.Date</c> gives "Date".
        /// </summary>
        public static string GetPropertyName<T, TProperty>(Expression<Func<T, TProperty>> expression)
        {
            return GetMemberExpression(expression).Member.Name;
        }

        /// <summary>
        /// The dotted path of the members in the expression: <c>c =&gt; c.StartDate.Date</c> gives
        /// "StartDate.Date".
        /// </summary>
        public static string GetPropertiesName<T, TProperty>(Expression<Func<T, TProperty>> expression)
        {
            var names = new List<string>();
            var member = GetMemberExpression(expression);
            while (member != null)
            {
                names.Insert(0, member.Member.Name);
                member = StripConvert(member.Expression) as MemberExpression;
            }

            return string.Join(".", names);
        }

        /// <summary>
        /// The declared type of the property the expression ends in.
        /// </summary>
        public static Type GetPropertyType<T, TProperty>(Expression<Func<T, TProperty>> expression)
        {
            var member = GetMemberExpression(expression).Member;
            var property = member as PropertyInfo;
            return property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
        }

        /// <summary>
        /// True when the expression selects a property, false for any other body such as
        /// <c>x =&gt; x</c>.
        /// </summary>
        public static bool IsProperty<T, TProperty>(Expression<Func<T, TProperty>> expression)
        {
            var member = StripConvert(expression.Body) as MemberExpression;
            return member != null && member.Member is PropertyInfo;
        }

        /// <summary>
        /// Sets the property at the dotted <paramref name="propertyPath"/> of <paramref name="target"/>.
        /// </summary>
        public static void SetPropertyValue(object target, string propertyPath, object value)
        {
            var names = propertyPath.Split('.');
            for (var i = 0; i < names.Length - 1; i++)
            {
                target = GetProperty(target, names[i]).GetValue(target, null);
            }

            GetProperty(target, names[names.Length - 1]).SetValue(target, value, null);
        }

        private static PropertyInfo GetProperty(object target, string name)
        {
            var property = target.GetType().GetProperty(name);
            if (property == null)
            {
                throw new ArgumentException(string.Format("{0} has no property {1}.", target.GetType().Name, name));
            }

            return property;
        }

        private static MemberExpression GetMemberExpression(LambdaExpression expression)
        {
            var member = StripConvert(expression.Body) as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression does not select a property.", nameof(expression));
            }

            return member;
        }

        /// <summary>
        /// A value type selected as object or as a nullable arrives wrapped in a Convert node.
        /// </summary>
        private static Expression StripConvert(Expression expression)
        {
            while (expression != null && (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked))
            {
                expression = ((UnaryExpression)expression).Operand;
            }

            return expression;
        }
    }
}
