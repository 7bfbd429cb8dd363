namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText;

using System;

/// <summary>
/// Слово в предложении для индексирования.
/// </summary>
public readonly struct FtsWord(string str, FtsWordKind kind) : IEquatable<FtsWord>
{
 /// <summary>
 /// Слово в предложении для индексирования.
 /// </summary>
 public readonly string Str = str;

 /// <summary>
 /// Тип слова.
 /// </summary>
 public readonly FtsWordKind Kind = kind;

 public bool Equals(FtsWord other) => Kind == other.Kind && Str == other.Str;

 /// <summary>
 /// Uses the same fields as Equals, so equal words hash alike. A null Str throws here although
 /// Equals accepts it.
 /// </summary>
 public override int GetHashCode() => 13 * Str.GetHashCode() + 11 * Kind.GetHashCode();
}
