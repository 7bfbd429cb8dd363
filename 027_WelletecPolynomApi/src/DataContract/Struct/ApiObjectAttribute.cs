/*
 * Pairs an attribute index with its value and works out in the constructor whether the value is an
 * object data, a list of object data or a property value.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.DataContract.Struct
{
    public readonly struct ApiObjectAttribute
    {
        public readonly byte Index;
        public readonly object? Value;

        public readonly bool IsApiObjectData;
        public readonly bool IsApiPropValueData;
        public readonly bool IsApiObjectDatas;

        /// <summary>
        /// Index 64 marks the empty attribute, and the constructor never sets a type flag for it.
        /// Because C# uses only the low six bits of a ulong shift count, Mask for index 64 becomes
        /// 1ul &lt;&lt; 0, the same as for index 0.
        /// </summary>
        private const byte EmptyIndex = 64;

        public bool IsEmpty => Index == EmptyIndex;

        public static ApiObjectAttribute EmptyAttribute = new ApiObjectAttribute(EmptyIndex, null);

        public ulong Mask => 1ul << Index;

        public ApiObjectAttribute(byte index, object? value)
        {
            Index = index;
            Value = value;
            IsApiObjectData = index != EmptyIndex && value is ApiObjectData;
            IsApiObjectDatas = index != EmptyIndex && value is IReadOnlyList<ApiObjectData>;
            IsApiPropValueData = index != EmptyIndex && value is ApiPropValueData;
        }
    }
}
