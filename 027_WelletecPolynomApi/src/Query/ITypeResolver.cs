/*
 * Looks up types by name, and methods by declaring type, name, parameters and generic arguments.
 */
using System;
using System.Reflection;

namespace Welletec.Polynom.Api.Query
{
    public interface ITypeResolver
    {
        Type GetType(string typeName);

        MethodInfo GetMethod(
            Type declaringType, string name, Type[] parameterTypes, Type[] genArgTypes);
    }
}
