using System.Collections.Concurrent;
using System.Reflection;
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions
{
    /// <summary>
    /// Reads members that the client API's objects carry on their own classes and not on the interfaces
    /// (or only under an interface member that the application server's in-process objects implement),
    /// the way <see cref="NameObjectExtensions.GetName"/> falls back to the object's type.
    /// </summary>
    public static class ApiObjectMemberExtensions
    {
        private static readonly ConcurrentDictionary<(Type, string), PropertyInfo?> Properties = new();

        /// <summary>The value of the object's public property <paramref name="name"/>; an RTF text as plain text; null where the object has none.</summary>
        public static object? GetMemberValue(this object? obj, string name)
        {
            if (obj == null)
                return null;

            var property = Properties.GetOrAdd((obj.GetType(), name), key => key.Item1
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.Name == key.Item2 && p.GetIndexParameters().Length == 0));
            object? value;
            try
            {
                value = property?.GetValue(obj);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException);
                throw;
            }

            return value is IRtfString rtf ? rtf.ToPlainText() : value;
        }

        /// <summary>The object's member <paramref name="name"/> as <typeparamref name="T"/> (default where it has none).</summary>
        public static T? GetMember<T>(this IApiObject? obj, string name) => obj.GetMemberValue(name) is T value ? value : default;

        /// <summary>
        /// Calls the object's public method <paramref name="name"/> (the first one taking the given arguments,
        /// its optional parameters left at their defaults).
        /// </summary>
        public static T? CallMember<T>(this object obj, string name, params object?[] args)
        {
            var method = obj.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length
                                     && m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue))
                ?? throw new MissingMethodException(obj.GetType().Name, name);
            var values = method.GetParameters().Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray();
            try
            {
                return (T?)method.Invoke(obj, values);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException);
                throw;
            }
        }

        /// <summary>Subscribes <paramref name="handler"/> to the object's collection member <paramref name="collection"/>, where it has one.</summary>
        public static void OnCollectionChanged(this IApiObject obj, string collection, System.Collections.Specialized.NotifyCollectionChangedEventHandler handler)
        {
            if (obj.GetMemberValue(collection) is System.Collections.Specialized.INotifyCollectionChanged items)
                items.CollectionChanged += handler;
        }

        /// <summary>Код объекта.</summary>
        public static string? GetCode(this IApiObject? obj) => obj is ICodeableApiObject codeable ? codeable.Code : obj.GetMember<string>("Code");

        /// <summary>Описание объекта (простым текстом).</summary>
        public static string? GetDescription(this IApiObject? obj) => obj.GetMember<string>("Description");
    }
}
