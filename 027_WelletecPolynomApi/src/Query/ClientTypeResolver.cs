using System.Reflection;

namespace Welletec.Polynom.Api.Query
{
    /// <summary>
    /// Resolves type and method names of queries on the client: API types by their name, other
    /// types by their full name.
    /// </summary>
    public sealed class ClientTypeResolver : ITypeResolver
    {
        public static ClientTypeResolver Instance { get; } = new();

        /// <summary>
        /// API members the client evaluates by itself, with no member of the server's model behind them.
        /// </summary>
        public static HashSet<MemberInfo> LocalOnlyMemberInfos { get; } = new();

        public static HashSet<MethodInfo> LocalOnlyMethodInfos { get; } = new();

        private ClientTypeResolver()
        {
        }

        public Type GetType(string typeName)
        {
            return Type.GetType(typeName)
                   ?? typeof(ClientTypeResolver).Assembly.GetTypes().FirstOrDefault(t => t.FullName == typeName || t.Name == typeName);
        }

        public MethodInfo GetMethod(Type declaringType, string name, Type[] parameterTypes, Type[] genArgTypes)
        {
            foreach (var method in declaringType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance))
            {
                if (method.Name != name || method.GetGenericArguments().Length != (genArgTypes?.Length ?? 0))
                {
                    continue;
                }

                var candidate = method.IsGenericMethodDefinition ? method.MakeGenericMethod(genArgTypes) : method;
                var parameters = candidate.GetParameters();
                if (parameters.Length == parameterTypes.Length &&
                    parameters.Select(p => p.ParameterType).SequenceEqual(parameterTypes))
                {
                    return candidate;
                }
            }

            return null;
        }
    }
}
