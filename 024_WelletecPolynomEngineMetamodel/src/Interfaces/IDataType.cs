namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

/// <summary>
/// A type whose values have no identity: primitive types, enumerations, stereotypes.
/// </summary>
public interface IDataType : ITypeClassifier
{
}

/// <summary>
/// One of the built-in primitive types of the modelling language.
/// </summary>
public interface IPrimitiveDataType : IDataType
{
}
