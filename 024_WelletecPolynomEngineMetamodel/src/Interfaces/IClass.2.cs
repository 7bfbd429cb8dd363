/*
 * Class classifier joining the behavioured and type roles of its two base interfaces, and adding a
 * settable StorageKind.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

using Welletec.Polynom.Engine.Metamodel.Enums;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IClass : IBehavioredClassifier, ITypeClassifier
{
   StorageKind Storage { get; set; }
}
