/*
 * Treats an identifiable as transient only when it is an ICoreObject with IsTransient set; null or
 * any other implementation yields false.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager
{
    internal static class IdentificableTools
    {
        public static bool IsTransient(this IIdentificable identificable)
        {
            return identificable is ICoreObject co && co.IsTransient;
        }
    }
}
