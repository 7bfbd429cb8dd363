/*
 * Adds a Guid Id to the IIdentificable contract; both elements and indexes build on it.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using System;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeIdentificable : IIdentificable
  {
    Guid Id { get; }
  }
}
