using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.FullMdm.Registries;

namespace Welletec.Polynom.Wrapper.FullMdm.Base
{
    /// <summary>
    /// Carries a call made on an in-process API object over to the object it stands for (a wrapper
    /// object, or a source object written for the API): the member of the same name is called,
    /// API objects among the arguments are replaced by their wrappers, and wrapper objects in the
    /// result are shown as API objects again.
    /// </summary>
    internal static class WrapperCalls
    {
        private const BindingFlags InstanceMembers = BindingFlags.Public | BindingFlags.Instance;

        private static readonly ConcurrentDictionary<(Type, string), MemberInfo[]> Members = new();

        // The wrapper's own exceptions reach the caller as they are thrown.
        private const BindingFlags Unwrapped = BindingFlags.DoNotWrapExceptions;

        public static object? Invoke(FullMdmFactory factory, object target, MethodInfo apiMethod, object?[]? args, object? apiObject = null)
        {
            args ??= Array.Empty<object?>();
            var name = apiMethod.Name;
            if (apiMethod.IsSpecialName && (name.StartsWith("add_", StringComparison.Ordinal) || name.StartsWith("remove_", StringComparison.Ordinal)))
            {
                // Events of the API objects are raised by the server's own implementation objects
                // from the wrappers' notifications, not by this call path.
                return null;
            }

            if (apiMethod.IsSpecialName && (name.StartsWith("get_", StringComparison.Ordinal) || name.StartsWith("set_", StringComparison.Ordinal)))
            {
                var property = FindProperty(target.GetType(), name.Substring(4), args.Length - (name[0] == 's' ? 1 : 0));
                if (property == null && apiObject != null && FindServerForm(apiMethod) is { } serverAccessor)
                    return serverAccessor.Invoke(null, Unwrapped, null, args.Prepend(apiObject).ToArray(), null);
                if (property == null)
                    throw new NotSupportedException($"{target.GetType().Name} has no property {name.Substring(4)}.");
                if (name[0] == 'g')
                    return ToApi(factory, property.GetValue(target, Unwrapped, null, ConvertArguments(property.GetIndexParameters(), args), null), apiMethod.ReturnType);

                var indexArgs = args.Take(args.Length - 1).ToArray();
                property.SetValue(target, ToWrapper(args[^1], property.PropertyType), Unwrapped, null, ConvertArguments(property.GetIndexParameters(), indexArgs), null);
                return null;
            }

            var method = FindMethod(target.GetType(), apiMethod, args);
            // A call the wrapper takes in another form goes through the server's form of it.
            if (method == null && apiObject != null && FindServerForm(apiMethod) is { } serverForm)
                return serverForm.Invoke(null, Unwrapped, null, args.Prepend(apiObject).ToArray(), null);
            if (method == null)
                throw new NotSupportedException($"{target.GetType().Name} has no method {name} taking {args.Length} argument(s).");

            var parameters = method.GetParameters();
            var wrapperArgs = new object?[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
                wrapperArgs[i] = i < args.Length ? ToWrapper(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;

            var result = method.Invoke(target, Unwrapped, null, wrapperArgs, null);

            // Out and ref results go back to the caller's array in API form.
            var apiParameters = apiMethod.GetParameters();
            for (var i = 0; i < Math.Min(apiParameters.Length, parameters.Length); i++)
                if (apiParameters[i].ParameterType.IsByRef)
                    args[i] = ToApi(factory, wrapperArgs[i], apiParameters[i].ParameterType.GetElementType()!);

            return apiMethod.ReturnType == typeof(void) ? null : ToApi(factory, result, apiMethod.ReturnType);
        }

        /// <summary>
        /// Reads a wrapper property that the API interface does not declare.
        /// </summary>
        public static T GetValue<T>(FullMdmFactory factory, object target, string name)
        {
            var property = FindProperty(target.GetType(), name, 0)
                           ?? throw new NotSupportedException($"{target.GetType().Name} has no property {name}.");
            return (T)ToApi(factory, property.GetValue(target, Unwrapped, null, null, null), typeof(T))!;
        }

        /// <summary>
        /// Sets a wrapper property that the API interface does not declare.
        /// </summary>
        public static void SetValue(object target, string name, object? value)
        {
            var property = FindProperty(target.GetType(), name, 0)
                           ?? throw new NotSupportedException($"{target.GetType().Name} has no property {name}.");
            property.SetValue(target, ToWrapper(value, property.PropertyType), Unwrapped, null, null, null);
        }

        /// <summary>
        /// Calls a wrapper method that the API interface does not declare.
        /// </summary>
        public static T Call<T>(FullMdmFactory factory, object target, string name, object?[] args)
        {
            var method = GetMembers(target.GetType(), name).OfType<MethodInfo>()
                             .Where(m => !m.IsGenericMethodDefinition && m.GetParameters().Length == args.Length)
                             .OrderByDescending(m => m.GetParameters().Select((p, i) => ToWrapperValue(args[i]) is not { } v || p.ParameterType.IsInstanceOfType(v) ? 1 : 0).Sum())
                             .FirstOrDefault()
                         ?? throw new NotSupportedException($"{target.GetType().Name} has no method {name} taking {args.Length} argument(s).");
            var parameters = method.GetParameters();
            var result = method.Invoke(target, Unwrapped, null, args.Select((a, i) => ToWrapper(a, parameters[i].ParameterType)).ToArray(), null);
            return method.ReturnType == typeof(void) ? default! : (T)ToApi(factory, result, typeof(T))!;
        }

        private static MemberInfo[] GetMembers(Type type, string name) =>
            Members.GetOrAdd((type, name), key =>
                new[] { key.Item1 }.Concat(key.Item1.GetInterfaces())
                    .SelectMany(t => t.GetMember(key.Item2, InstanceMembers))
                    .ToArray());

        /// <summary>
        /// The member of <see cref="Welletec.Polynom.Api.Service.ApiObjectCreateMembers"/> taking the API
        /// method's arguments after the API object.
        /// </summary>
        private static MethodInfo? FindServerForm(MethodInfo apiMethod) =>
            typeof(Welletec.Polynom.Api.Service.ApiObjectCreateMembers).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == apiMethod.Name && m.GetParameters() is { } parameters &&
                                     parameters[0].ParameterType.IsAssignableFrom(apiMethod.DeclaringType) &&
                                     parameters.Skip(1).Select(p => p.ParameterType).SequenceEqual(apiMethod.GetParameters().Select(p => p.ParameterType)));

        private static PropertyInfo? FindProperty(Type type, string name, int indexCount) =>
            GetMembers(type, name).OfType<PropertyInfo>()
                .FirstOrDefault(p => p.GetIndexParameters().Length == indexCount);

        private static MethodInfo? FindMethod(Type type, MethodInfo apiMethod, object?[] args)
        {
            var candidates = GetMembers(type, apiMethod.Name).OfType<MethodInfo>()
                .Where(m => m.GetParameters().Length >= args.Length &&
                            m.GetParameters().Skip(args.Length).All(p => p.IsOptional) &&
                            m.IsGenericMethodDefinition == apiMethod.IsGenericMethod)
                .ToList();

            MethodInfo? best = null;
            var bestScore = -1;
            foreach (var candidate in candidates)
            {
                var method = candidate;
                if (method.IsGenericMethodDefinition)
                {
                    var apiArguments = apiMethod.GetGenericArguments();
                    if (method.GetGenericArguments().Length != apiArguments.Length)
                        continue;
                    var typeArguments = apiArguments
                        .Select(t => ApiTypes.IsApiType(t) ? ApiTypes.GetWrapperInterface(type, t) ?? t : t)
                        .ToArray();
                    try
                    {
                        method = method.MakeGenericMethod(typeArguments);
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                }

                var parameters = method.GetParameters();
                var score = 0;
                for (var i = 0; i < args.Length; i++)
                {
                    var parameterType = parameters[i].ParameterType;
                    if (parameterType.IsByRef)
                        parameterType = parameterType.GetElementType()!;
                    var value = ToWrapperValue(args[i]);
                    if (value == null || parameterType.IsInstanceOfType(value))
                        score += 2;
                    else if (parameterType.IsEnum && value is Enum || IsConvertible(value, parameterType) || value is IEnumerable and not string)
                        score += 1;
                    else
                    {
                        score = -1;
                        break;
                    }
                }

                if (score > bestScore)
                {
                    best = method;
                    bestScore = score;
                }
            }

            return best;
        }

        private static bool IsConvertible(object value, Type type) =>
            value is IConvertible && (Nullable.GetUnderlyingType(type) ?? type).IsPrimitive;

        private static object?[]? ConvertArguments(ParameterInfo[] parameters, object?[] args) =>
            parameters.Length == 0 ? null : parameters.Select((p, i) => ToWrapper(args[i], p.ParameterType)).ToArray();

        private static object? ToWrapperValue(object? value) => value is IWrapperHolder holder ? holder.Wrapper : value;

        /// <summary>
        /// An argument in the form the wrapper member takes.
        /// </summary>
        public static object? ToWrapper(object? value, Type targetType)
        {
            if (targetType.IsByRef)
                targetType = targetType.GetElementType()!;
            value = ToWrapperValue(value);
            if (value == null || targetType.IsInstanceOfType(value))
                return value;

            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type.IsEnum)
                return ConvertEnum(value, type);

            if (value is IEnumerable items && value is not string && GetItemType(targetType) is { } itemType)
                return MakeList(items.Cast<object?>().Select(item => ToWrapper(item, itemType)), itemType, targetType);

            if (value is IConvertible && type.IsPrimitive)
                return Convert.ChangeType(value, type);

            return value;
        }

        /// <summary>
        /// A result in the form the API member gives: wrapper objects become API objects and
        /// sequences become API collections.
        /// </summary>
        public static object? ToApi(FullMdmFactory factory, object? value, Type targetType)
        {
            if (value == null)
                return null;

            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            // A wrapper's flag or number shown as an API enum (a complex condition's intersection: true is And).
            if (type.IsEnum && (value is Enum || value is IConvertible && value is not string))
                return ConvertEnum(value, type);

            if (value is not string && value is IEnumerable items && GetItemType(type) is { } itemType && !type.IsInstanceOfType(value))
            {
                var apiItems = items.Cast<object?>().Select(item => ToApi(factory, item, itemType));
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IApiReadOnlyCollection<>))
                    return factory.CreateCollection(value, itemType, apiItems);
                return MakeList(apiItems, itemType, type);
            }

            if (type.IsInstanceOfType(value) && !(type == typeof(object) && ApiTypes.GetApiInterface(value.GetType(), typeof(IApiObject)) != null && value is not IApiObject))
                return value;

            if (ApiTypes.GetApiInterface(value.GetType(), type.IsInterface ? type : typeof(IApiObject)) is { } apiInterface)
                // A wrapper object the API has no kind of (the concept tree's root, the concept manager) is shown as none.
                return apiInterface == typeof(IApiObject) && !factory.HasApiType(value) ? null : factory.Create(value, type.IsInterface ? type : typeof(IApiObject));

            if (value is IConvertible && type.IsPrimitive)
                return Convert.ChangeType(value, type);

            return value;
        }

        private static object ConvertEnum(object value, Type enumType)
        {
            var name = value.ToString();
            if (value is Enum && Enum.IsDefined(value.GetType(), value) && Enum.GetNames(enumType).Contains(name))
                return Enum.Parse(enumType, name!);
            return Enum.ToObject(enumType, Convert.ToInt64(value));
        }

        private static Type? GetItemType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type) && type.GetGenericArguments().Length == 1)
                return type.GetGenericArguments()[0];
            return null;
        }

        private static object MakeList(IEnumerable<object?> items, Type itemType, Type targetType)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType))!;
            foreach (var item in items)
                list.Add(item);
            if (targetType.IsArray)
            {
                var array = Array.CreateInstance(itemType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }

            return list;
        }
    }
}
