/*
 * Bit flags choosing which kinds of values a contract property source holds; they combine with
 * bitwise OR.
 */
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
    /// <summary>
    /// Конфигурация свойств, содержащихся в <see cref="IContractPropertySource"/>.
    /// </summary>
    [Flags]
    public enum ContractPropertySourceProperties : uint
    {
        DefaultValues = 0b001,
        ExplicitValues = 0b010,
        LinkedValues = 0b100,

        /// <summary>
        /// All is 0b111, so every defined bit is set.
        /// </summary>
        All = DefaultValues | ExplicitValues | LinkedValues,
    }
}
