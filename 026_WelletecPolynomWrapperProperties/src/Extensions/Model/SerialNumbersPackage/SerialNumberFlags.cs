/*
 * Bit flags choosing numbering levels; each has its own bit, and All is 1|2|4|8 = 15.
 */
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage
{
    [Flags]
    public enum SerialNumberFlags
    {
        None = 0,
        Vault = 1 << 0,
        Group = 1 << 1,
        Catalog = 1 << 2,
        Reference = 1 << 3,
        All = Vault | Group | Catalog | Reference,
    }
}
