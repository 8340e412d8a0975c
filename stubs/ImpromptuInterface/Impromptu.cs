// Stand-in for ImpromptuInterface, which no registry here serves: only the members the project calls.
using System;
using System.Linq;
using System.Reflection;
using Dynamitey;

namespace ImpromptuInterface
{
    public static class Impromptu
    {
        /// <summary>
        /// Wraps <paramref name="originalDynamic"/> (an anonymous object, a class, an ExpandoObject …)
        /// so that it can be used as <typeparamref name="TInterface"/>: every member of the interface
        /// is looked up by name on the wrapped object, see <see cref="ActLikeProxy"/>.
        /// </summary>
        public static TInterface ActLike<TInterface>(this object originalDynamic) where TInterface : class
        {
            if (originalDynamic == null) throw new ArgumentNullException(nameof(originalDynamic));
            if (!typeof(TInterface).IsInterface) throw new ArgumentException($"{typeof(TInterface)} is not an interface.");
            var proxy = DispatchProxy.Create<TInterface, ActLikeProxy>();
            ((ActLikeProxy)(object)proxy).Target = originalDynamic;
            return proxy;
        }
    }

    /// <summary>
    /// Forwards the interface's members to the wrapped object by name through Dynamitey (the C#
    /// runtime binder): property reads and writes, methods and event accessors. Results are converted
    /// to the interface's member types as C# would (e.g. LocalizedString to string, int to long?).
    /// A property the wrapped object lacks reads as the type's default, so one interface can describe
    /// objects that carry only some of its properties.
    /// </summary>
    public class ActLikeProxy : DispatchProxy
    {
        internal object Target { get; set; } = default!;

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            if (targetMethod == null) throw new ArgumentNullException(nameof(targetMethod));
            args ??= Array.Empty<object?>();
            var name = targetMethod.Name;

            if (targetMethod.IsSpecialName && name.StartsWith("get_") && args.Length == 0)
            {
                var propertyName = name.Substring(4);
                if (!HasMember(propertyName)) return Default(targetMethod.ReturnType);
                return Convert(Dynamic.InvokeGet(Target, propertyName), targetMethod.ReturnType);
            }
            if (targetMethod.IsSpecialName && name.StartsWith("set_") && args.Length == 1)
            {
                Dynamic.InvokeSet(Target, name.Substring(4), args[0]);
                return null;
            }
            if (targetMethod.IsSpecialName && (name.StartsWith("add_") || name.StartsWith("remove_")) && args.Length == 1)
            {
                var eventInfo = Target.GetType().GetEvent(name.Substring(name.IndexOf('_') + 1))
                    ?? throw new MissingMemberException(Target.GetType().FullName, name);
                if (name.StartsWith("add_")) eventInfo.AddEventHandler(Target, (Delegate?)args[0]);
                else eventInfo.RemoveEventHandler(Target, (Delegate?)args[0]);
                return null;
            }
            if (targetMethod.ReturnType == typeof(void))
            {
                Dynamic.InvokeMemberAction(Target, name, args);
                return null;
            }
            return Convert(Dynamic.InvokeMember(Target, name, args), targetMethod.ReturnType);
        }

        private bool HasMember(string name)
        {
            var type = Target.GetType();
            return Target is System.Dynamic.IDynamicMetaObjectProvider
                || type.GetProperty(name) != null
                || type.GetField(name) != null
                || type.GetInterfaces().Any(i => i.GetProperty(name) != null);
        }

        private static object? Convert(object? value, Type type)
        {
            if (value == null || type == typeof(void) || type.IsInstanceOfType(value)) return value;
            return Dynamic.InvokeConvert(value, type, false);
        }

        private static object? Default(Type type) => type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
    }
}
