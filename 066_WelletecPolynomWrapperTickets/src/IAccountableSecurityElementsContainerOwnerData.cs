/*
 * Data contract for an object that owns one security elements container.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
  public interface IAccountableSecurityElementsContainerOwnerData : ICoreObject
  {
    IAccountableSecurityElementsContainerData Container { get; set; }
  }
}
