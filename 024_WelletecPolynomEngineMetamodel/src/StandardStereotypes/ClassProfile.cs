/*
 * Enums for unit kind, derive choice and table mapping, each starting with the member an enum
 * field holds by default.
 */
namespace Welletec.Polynom.Engine.Metamodel.StandardStereotypes;

public enum UnitKind
{
   None,
   Implementation,
   Derive
}

public enum DeriveKind
{
   Default,
   Always,
   Never
}

public enum TableMapping
{
   Own,
   Parent,
   Children
}
