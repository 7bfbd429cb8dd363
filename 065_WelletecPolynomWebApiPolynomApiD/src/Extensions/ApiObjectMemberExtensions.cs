using System.Collections.Concurrent;
using System.Reflection;
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions
{
    /// <summary>
    /// Reads members that the client API's objects carry on their own classes and not on the interfaces
    /// (or only under an interface member that the application server's in-process objects implement),
    /// as the profile's name, code and description maps do (<c>AutoMappingProfile.ApiObjectMembers</c>).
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

        /// <summary>Описание объекта (простым текстом).</summary>
        public static string? GetDescription(this IApiObject? obj) => (obj as IAbleToHaveRtfDescription)?.Description?.ToPlainText();
    }
}
