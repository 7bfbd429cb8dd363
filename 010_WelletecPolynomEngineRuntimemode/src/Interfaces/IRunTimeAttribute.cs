/*
 * Adds attribute-specific facts to a classifier member: fetch and identifier flags, a list of hash
 * attributes and a target CLR type.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeAttribute : IRunTimeClassifierMember
  {
    bool IsAlwaysFetch { get; }
    bool IsDelayedFetch { get; }
    bool IsIdentifier { get; }
    IList<IRunTimeAttribute> HashAttributes { get; }
    bool HasHashAttributes { get; }
    Type TargetType { get; }
  }
}
