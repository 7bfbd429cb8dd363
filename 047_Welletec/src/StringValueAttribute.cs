/*
 * Attribute that carries one text value; a null argument is stored as an empty string.
 */
using System;

namespace Welletec
{
    /// <summary>
    /// StringValue - текстовое значение
    /// </summary>
    public sealed class StringValueAttribute : Attribute
    {
        public StringValueAttribute(String value)
        {
            Value = value ?? String.Empty;
        }
        
        public String Value { get; private set; }
    }
}
