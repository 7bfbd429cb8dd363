/*
 * Attribute that carries a single character, fixed once set by the constructor.
 */
using System;

namespace Welletec
{
    /// <summary>
    /// Символ.
    /// </summary>
    public sealed class SymbolAttribute : Attribute
    {
        public SymbolAttribute(Char value)
        {
            Symbol = value;
        }

        public Char Symbol { get; private set; }
    }
}
