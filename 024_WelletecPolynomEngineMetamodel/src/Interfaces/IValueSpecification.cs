/*
 * Value specifications divide into literal values and instance values. Each typed literal hides
 * ILiteralValue.Value with a strongly typed Value. The base literal keeps an object Value and a
 * ClassifierType, and converts to and from text through ToString and FromString.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

/// <summary>
/// A value held by a slot or given as a property's default: a literal or a reference to an instance.
/// </summary>
public interface IValueSpecification : IModelElement
{
}

/// <summary>
/// Base of the literal kinds. FromString and ToString carry a literal through text, matching
/// IModel.CreateLiteralValue, which takes a ClassifierType and a string.
/// </summary>
public interface ILiteralValue : IValueSpecification
{
   object Value { get; set; }

   ClassifierType Type { get; }

   string ToString();

   void FromString(string value);
}

public interface IBooleanLiteral : ILiteralValue
{
   new bool Value { get; set; }
}

/// <summary>
/// Value that refers to an instance specification instead of holding data itself.
/// </summary>
public interface IInstanceValue : IValueSpecification
{
   IInstanceSpecification Instance { get; set; }
}

public interface IIntegerLiteral : ILiteralValue
{
   new int Value { get; set; }
}

public interface ILongLiteral : ILiteralValue
{
   new long Value { get; set; }
}

public interface IRealLiteral : ILiteralValue
{
   new double Value { get; set; }
}

public interface IStringLiteral : ILiteralValue
{
   new string Value { get; set; }
}

public interface IGuidLiteral : ILiteralValue
{
   new Guid Value { get; set; }
}

public interface IDateTimeLiteral : ILiteralValue
{
   new DateTime Value { get; set; }
}

/// <summary>
/// Binary and image literals both hold raw bytes and differ only in their interface type.
/// </summary>
public interface IBinaryLiteral : ILiteralValue
{
   new byte[] Value { get; set; }
}

public interface IImageLiteral : ILiteralValue
{
   new byte[] Value { get; set; }
}

public interface IRtfLiteral : ILiteralValue
{
   new string Value { get; set; }
}
