namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

/// <summary>
/// A classifier that can be the type of a typed element (attribute, parameter, association end).
/// </summary>
public interface ITypeClassifier : IClassifier
{
}
