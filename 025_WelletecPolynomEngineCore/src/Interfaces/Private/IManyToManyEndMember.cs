/*
 * Internal many-to-many variant with two calls that each take and return a core object: one
 * returns an existing match, the other ensures one.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
  internal interface IManyToManyEndMember : IManyEndMember
  {
    ICoreObject GetIfExists(ICoreObject obj);

    ICoreObject Ensure(ICoreObject obj);
  }
}
