/*
 * Pairs a model name with an assembly name in an immutable value type: the constructor sets both
 * readonly fields, so a copy cannot be changed after it is built.
 */
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    public readonly struct AssemblyWrapperInfo
    {
        public readonly string ModelName;
        public readonly string AssemblyName;
        public AssemblyWrapperInfo(string modelName, string assemblyName)
        {
            ModelName = modelName;
            AssemblyName = assemblyName;
        }
    }
}
