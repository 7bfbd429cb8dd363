using System;
using System.Globalization;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// Base of the literal values. Value starts at the default of the literal's primitive type, so
    /// the typed views (e.g. (double)base.Value) can always unbox it; changes are undoable.
    /// </summary>
    internal abstract class LiteralValue : ValueSpecification, ILiteralValue
    {
        public readonly EventedProperty<object> EvpValue;

        protected LiteralValue(IModel model, ClassifierType type)
            : base(model)
        {
            Type = type;
            EvpValue = new EventedProperty<object>(this, nameof(Value));
            EvpValue.SetValue(DefaultValueOf(type));
        }

        public ClassifierType Type { get; }

        public object Value
        {
            get => EvpValue.Value;
            set => EvpValue.Value = value;
        }

        public abstract override string ToString();

        public abstract void FromString(string value);

        private static object DefaultValueOf(ClassifierType type) => type switch
        {
            ClassifierType.Integer => 0,
            ClassifierType.Long => 0L,
            ClassifierType.Double => 0d,
            ClassifierType.Boolean => false,
            ClassifierType.DateTime => DateTime.MinValue,
            ClassifierType.Guid => Guid.Empty,
            _ => null,
        };
    }

    internal class IntegerLiteral : LiteralValue, IIntegerLiteral
    {
        public new int Value
        {
            get => (int)base.Value;
            set => base.Value = value;
        }

        public IntegerLiteral(IModel model) : base(model, ClassifierType.Integer) { }

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

        public override void FromString(string value) => Value = int.Parse(value, CultureInfo.InvariantCulture);
    }

    internal class LongLiteral : LiteralValue, ILongLiteral
    {
        public new long Value
        {
            get => (long)base.Value;
            set => base.Value = value;
        }

        public LongLiteral(IModel model) : base(model, ClassifierType.Long) { }

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

        public override void FromString(string value) => Value = long.Parse(value, CultureInfo.InvariantCulture);
    }

    internal class GuidLiteral : LiteralValue, IGuidLiteral
    {
        public new Guid Value
        {
            get => (Guid)base.Value;
            set => base.Value = value;
        }

        public GuidLiteral(IModel model) : base(model, ClassifierType.Guid) { }

        public override string ToString() => Value.ToString();

        public override void FromString(string value) => Value = Guid.Parse(value);
    }

    internal class ImageLiteral : LiteralValue, IImageLiteral
    {
        public new byte[] Value
        {
            get => (byte[])base.Value;
            set => base.Value = value;
        }

        public ImageLiteral(IModel model) : base(model, ClassifierType.Image) { }

        public override string ToString() => Value == null ? string.Empty : Convert.ToBase64String(Value);

        public override void FromString(string value) => Value = Convert.FromBase64String(value);
    }

    /// <summary>
    /// A value that refers to an instance specification (e.g. an enumeration item).
    /// </summary>
    internal class InstanceValue : ValueSpecification, IInstanceValue
    {
        public readonly EventedProperty<IInstanceSpecification> EvpInstance;

        public InstanceValue(IModel model)
            : base(model)
        {
            EvpInstance = new EventedProperty<IInstanceSpecification>(this, nameof(Instance));
        }

        public IInstanceSpecification Instance
        {
            get => EvpInstance.Value;
            set => EvpInstance.Value = value;
        }

        public override string ToString() => Instance?.Name ?? string.Empty;
    }
}
