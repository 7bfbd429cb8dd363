/*
 * Turns a model class attribute of primitive type into its runtime form. The constructor reads the
 * persisted data size from the PersistentMapping stereotype, copies the default value and maps the
 * model classifier type to a runtime data type. Assigning DataType also sets the inherited
 * TargetType to the matching CLR type, which keeps the two in step. Static factories build the
 * synthetic ObjectId, TypeId and Identifier attributes through the name-only constructor.
 * IsBigDataType sorts attributes by data type and size.
 */
using System;

using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    internal class RunTimePrimitiveAttribute : RunTimeAttribute, IRunTimePrimitiveAttribute
    {
        /// <summary>
        /// Backing value for DataType. The setter compares against it so it can skip work when
        /// nothing changes.
        /// </summary>
        private RunTimePrimitiveDataType _dataType;

        public const string AttrObjectId = "ObjectId";

        public RunTimePrimitiveAttribute(IRunTimeClassifier owner, IClassAttribute source)
            : base(owner, source)
        {
            // IsBigDataType treats a DataSize of 0 as unbounded for strings.
            PersistentDataSize = source.GetStereoTypeValue<int>(typeof(PersistentMappingAttribute), "DataSize");
            DefaultValue = source.DefaultValue;
            // Runs last and throws ArgumentException when the model type is not one of the ten
            // mapped primitives, so construction fails for such attributes.
            SetDataType(source);
        }

        /// <summary>
        /// Used by the factories below. PersistentDataSize stays 0 and DefaultValue stays null,
        /// because both are get-only and only the other constructor sets them.
        /// </summary>
        public RunTimePrimitiveAttribute(IRunTimeClassifier owner, string name)
            : base(owner, name)
        {
        }

        public static IRunTimePrimitiveAttribute CreateObjectId(IRunTimeClassifier classifier)
        {
            // Object id persisted under the column name OID. It is typed Integer, so TargetType
            // becomes Int32.
            return new RunTimePrimitiveAttribute(classifier, AttrObjectId) { DataType = RunTimePrimitiveDataType.Integer, PersistentName = "OID" };
        }

        public static IRunTimePrimitiveAttribute CreateTypeId(IRunTimeClassifier classifier)
        {
            // Type id persisted under the column name CID, also typed Integer.
            return new RunTimePrimitiveAttribute(classifier, "TypeId") { DataType = RunTimePrimitiveDataType.Integer, PersistentName = "CID" };
        }

        public static IRunTimePrimitiveAttribute CreateIdentifier(IRunTimeClassifier classifier)
        {
            return new RunTimePrimitiveAttribute(classifier, "Identifier") { DataType = RunTimePrimitiveDataType.Unknown, PersistentName = "<none>", IsIdentifier = true };
        }

        public bool IsBigDataType
        {
            get
            {
                switch (DataType)
                {
                    case RunTimePrimitiveDataType.String:
                        // A size of 0 counts as big, as does any size over 768: DataSize 1000
                        // gives true, 768 gives false and 0 gives true.
                        return PersistentDataSize > 768 || PersistentDataSize == 0;
                    // Image, Binary and Rtf are big whatever their PersistentDataSize.
                    case RunTimePrimitiveDataType.Image:
                        return true;
                    case RunTimePrimitiveDataType.Binary:
                        return true;
                    case RunTimePrimitiveDataType.Rtf:
                        return true;
                    default:
                        // Integer, Double, Long, Boolean, DateTime, Guid and Unknown are never
                        // big.
                        return false;
                }
            }
        }

        private void SetDataType(IClassAttribute source)
        {
            // Each primitive model type stores as the runtime type of the same name.
            switch (source.TypeClassifier.Type)
            {
                case ClassifierType.Integer:
                    DataType = RunTimePrimitiveDataType.Integer;
                    break;
                case ClassifierType.Double:
                    DataType = RunTimePrimitiveDataType.Double;
                    break;
                case ClassifierType.String:
                    DataType = RunTimePrimitiveDataType.String;
                    break;
                case ClassifierType.Boolean:
                    DataType = RunTimePrimitiveDataType.Boolean;
                    break;
                case ClassifierType.Image:
                    DataType = RunTimePrimitiveDataType.Image;
                    break;
                case ClassifierType.Rtf:
                    DataType = RunTimePrimitiveDataType.Rtf;
                    break;
                case ClassifierType.DateTime:
                    DataType = RunTimePrimitiveDataType.DateTime;
                    break;
                case ClassifierType.Binary:
                    DataType = RunTimePrimitiveDataType.Binary;
                    break;
                case ClassifierType.Guid:
                    DataType = RunTimePrimitiveDataType.Guid;
                    break;
                case ClassifierType.Long:
                    DataType = RunTimePrimitiveDataType.Long;
                    break;
                default:
                    // Reached for any ClassifierType not listed above.
                    throw new ArgumentException("source");
            }
        }

        public RunTimePrimitiveDataType DataType
        {
            get { return _dataType; }
            internal set
            {
                // Assigning the value already held returns here and leaves TargetType as it is.
                if (_dataType == value)
                    return;
                _dataType = value;
                Type type;
                switch (_dataType)
                {
                    case RunTimePrimitiveDataType.Unknown:
                        type = null;
                        break;
                    case RunTimePrimitiveDataType.Integer:
                        type = typeof(Int32);
                        break;
                    case RunTimePrimitiveDataType.Double:
                        type = typeof(Double);
                        break;
                    case RunTimePrimitiveDataType.String:
                        type = typeof(String);
                        break;
                    case RunTimePrimitiveDataType.Rtf:
                        type = typeof(String); //<< По факту Rtf в ClassAttribute имеем как String
                        break;
                    case RunTimePrimitiveDataType.Boolean:
                        type = typeof(Boolean);
                        break;
                    case RunTimePrimitiveDataType.Binary:
                        // Binary and Image both map to a byte array.
                        type = typeof(Byte[]);
                        break;
                    case RunTimePrimitiveDataType.Image:
                        type = typeof(Byte[]);
                        break;
                    case RunTimePrimitiveDataType.DateTime:
                        type = typeof(DateTime);
                        break;
                    case RunTimePrimitiveDataType.Guid:
                        type = typeof(Guid);
                        break;
                    case RunTimePrimitiveDataType.Long:
                        type = typeof(Int64);
                        break;
                    default:
                        // Guards against enum values not handled above.
                        throw new ArgumentOutOfRangeException();
                }
                // Keeps the inherited TargetType in step with DataType. It is set only when
                // DataType actually changes.
                TargetType = type;
            }
        }

        public int PersistentDataSize { get; }

        public object DefaultValue { get; }
    }
}
