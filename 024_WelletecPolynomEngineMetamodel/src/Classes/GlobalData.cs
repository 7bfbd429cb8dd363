using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Metamodel.Enums;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// The built-in primitive types, shared by all models. Each has a fixed id
    /// FFFFFFFF-0000-0000-0000-0000000000NN, NN being its ClassifierType value.
    /// </summary>
    internal static class GlobalData
    {
        public static readonly IReadOnlyDictionary<ClassifierType, PrimitiveDataType> PrimitiveDataTypes = CreatePrimitiveDataTypes();

        private static Dictionary<ClassifierType, PrimitiveDataType> CreatePrimitiveDataTypes()
        {
            var result = new Dictionary<ClassifierType, PrimitiveDataType>();
            foreach (ClassifierType type in Enum.GetValues(typeof(ClassifierType)))
            {
                if (type >= ClassifierType.Classifier)
                    continue;
                var id = new Guid(unchecked((int)0xFFFFFFFF), 0, 0, 0, 0, 0, 0, 0, 0, 0, (byte)type);
                result[type] = new PrimitiveDataType(null, type.ToString(), type, id);
            }
            return result;
        }

        /// <summary>
        /// The primitive type named typeName (case-insensitive); Unknown for any other name.
        /// </summary>
        public static ClassifierType GetClassifierType(string typeName)
        {
            return Enum.TryParse(typeName, true, out ClassifierType type) && PrimitiveDataTypes.ContainsKey(type)
                ? type
                : ClassifierType.Unknown;
        }
    }
}
