/*
 * A value holding a list of EnumItem entries from Polynom.Values.
 */
using Polynom.Values;
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Values.SetValue
{
    public interface ISetValue : IAbstractValue
    {
        IList<EnumItem> SetItems { get; }

    }
}
