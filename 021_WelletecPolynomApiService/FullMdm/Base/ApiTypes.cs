using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Wrapper.FullMdm.Base
{
    /// <summary>
    /// Pairs the API interfaces (Welletec.Polynom.Api) with the wrapper interfaces of the same
    /// name: an API object is shown for a wrapper object through the most derived API interface
    /// whose name one of the wrapper's interfaces (or its class) carries.
    /// </summary>
    public static class ApiTypes
    {
        private static readonly Assembly ApiAssembly = typeof(IApiObject).Assembly;

        // With the server's own API interfaces of the scopes (IFullTextSearchScope...).
        private static readonly Dictionary<string, Type> ApiInterfaces = ApiAssembly.GetExportedTypes()
            .Where(t => t.IsInterface && t.Namespace == typeof(IApiObject).Namespace)
            .Concat(typeof(IFullTextSearchScope).Assembly.GetExportedTypes().Where(t => t.IsInterface && t.Namespace == typeof(IFullTextSearchScope).Namespace && typeof(IApiObject).IsAssignableFrom(t)))
            .GroupBy(t => t.Name)
            .ToDictionary(g => g.Key, g => g.First());

        // The wrappers' scope of every standard reference is shown as the server's scope of that kind.
        static ApiTypes() => ApiInterfaces["IAllStandardReferences"] = typeof(IAllStandardReferencesScope);

        private static readonly ConcurrentDictionary<(Type, Type), Type?> ApiInterfaceCache = new();
        private static readonly ConcurrentDictionary<(Type, string), Type?> WrapperInterfaceCache = new();

        private static readonly ModuleBuilder ViewModule = AssemblyBuilder
            .DefineDynamicAssembly(new AssemblyName("Welletec.Polynom.Wrapper.FullMdm.Views"), AssemblyBuilderAccess.Run).DefineDynamicModule("Views");
        private static readonly ConcurrentDictionary<(Type, Type), Type> ProxyInterfaceCache = new();
        private static int _viewCount;

        /// <summary>
        /// The interface an API object's proxy implements: its API interface with the API mixins
        /// (IAbleToHaveChangeableName, IAbleToHaveDescription..., IConceptAppointer) that the wrapper carries by name and
        /// the API interface lacks, which the server's implementation objects cast to.
        /// </summary>
        public static Type GetProxyInterface(Type wrapperType, Type apiInterface) =>
            ProxyInterfaceCache.GetOrAdd((wrapperType, apiInterface), key =>
            {
                var mixins = key.Item1.GetInterfaces()
                    .Select(t => (t.Name.StartsWith("IAbleTo", StringComparison.Ordinal) || t.Name is "IConceptAppointer" or "ILocateableApiObject" or "IGroupWithSecurity") && ApiInterfaces.TryGetValue(t.Name, out var api) ? api : null)
                    .Where(t => t != null && !t.IsAssignableFrom(key.Item2))
                    .Distinct()
                    .ToList();
                if (mixins.Count == 0)
                    return key.Item2;
                lock (ViewModule)
                {
                    var view = ViewModule.DefineType($"{key.Item2.Name}View{Interlocked.Increment(ref _viewCount)}",
                        TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
                    view.AddInterfaceImplementation(key.Item2);
                    foreach (var mixin in mixins)
                        view.AddInterfaceImplementation(mixin!);
                    return view.CreateType();
                }
            });

        public static bool IsApiType(Type type) => type.Assembly == ApiAssembly;

        /// <summary>
        /// The API interface to show a wrapper of the given type as, assignable to the requested
        /// type; null when the wrapper has no API counterpart.
        /// </summary>
        public static Type? GetApiInterface(Type wrapperType, Type requested) =>
            ApiInterfaceCache.GetOrAdd((wrapperType, requested), key => FindApiInterface(key.Item1, key.Item2));

        private static Type? FindApiInterface(Type wrapperType, Type requested)
        {
            var names = wrapperType.GetInterfaces().Select(t => t.Name).ToList();
            names.Add(wrapperType.IsInterface ? wrapperType.Name : "I" + wrapperType.Name);
            var candidates = names
                .Select(n => ApiInterfaces.TryGetValue(n, out var t) ? t : null)
                .Where(t => t != null && requested.IsAssignableFrom(t))
                .Distinct()
                .ToList();
            if (candidates.Count == 0)
                return requested.IsInterface && IsApiType(requested) ? requested : null;

            // The most derived candidate carries every member the others have.
            return candidates.OrderByDescending(t => t!.GetInterfaces().Length).First();
        }

        /// <summary>
        /// The wrapper interface of the given wrapper object's type that carries the API
        /// interface's name, used to call generic wrapper members with API type arguments.
        /// </summary>
        public static Type? GetWrapperInterface(Type wrapperType, Type apiType) =>
            WrapperInterfaceCache.GetOrAdd((wrapperType, apiType.Name), key =>
                key.Item1.GetInterfaces().FirstOrDefault(t => t.Name == key.Item2));

        /// <summary>
        /// The API object type named after an API interface (IDocument: Document) or a class;
        /// None when there is no such type.
        /// </summary>
        public static ObjectType GetObjectType(Type type)
        {
            var name = type.Name;
            var tick = name.IndexOf('`');
            if (tick > 0)
                name = name.Substring(0, tick);
            if (type.IsInterface && name.Length > 1 && name[0] == 'I' && char.IsUpper(name[1]))
                name = name.Substring(1);
            foreach (var suffix in new[] { "Impl", "Data", "Proxy", "Source" })
                if (name.EndsWith(suffix, StringComparison.Ordinal) && Enum.IsDefined(typeof(ObjectType), name) == false)
                    name = name.Substring(0, name.Length - suffix.Length);
            return Enum.TryParse<ObjectType>(name, out var objectType) ? objectType : ObjectType.None;
        }

        /// <summary>
        /// The API object type of an in-process API object or of a wrapper object.
        /// </summary>
        public static ObjectType GetObjectType(object obj) => obj switch
        {
            ApiObjectProxy proxy => GetObjectType(proxy.ApiInterface),
            IWrapperHolder { Wrapper: not null } holder => GetObjectType(holder.Wrapper.GetType()),
            System.Collections.IEnumerable and not string => ObjectType.Collection,
            _ => GetObjectType(GetApiInterface(obj.GetType(), typeof(object)) ?? obj.GetType())
        };
    }
}
