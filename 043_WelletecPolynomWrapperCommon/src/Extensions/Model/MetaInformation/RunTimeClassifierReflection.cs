/*
 * Wraps a runtime classifier as a read-only, transient storable object whose ObjectId and TypeId
 * both come from the one identifier the generator issues in the constructor. Equality and the hash
 * code depend only on those two ids, not on the wrapped classifier.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
  public class RunTimeClassifierReflection : IRunTimeClassifierReflection
  {
    public RunTimeClassifierReflection(
      IRunTimeClassifier classifier,
      IObjectIdGenerator objectIdGenerator)
    {
      RunTimeClassifier = classifier;
      var identifier = objectIdGenerator.GenerateObjectId("RunTimeClassifierReflection");
      ObjectId = identifier.Id;
      TypeId = identifier.TypeId;
    }

    public IRunTimeClassifier RunTimeClassifier { get; }

    #region IStorable member

    public bool WriteAccess
    {
      get { return false; }
    }

    public int ObjectId { get; }

    public short TypeId { get; }

    public CoreObjectStorageType StorageType
    {
      get { return CoreObjectStorageType.Transient; }
    }

    #endregion

    #region Методы

    private bool Equals(
      RunTimeClassifierReflection other)
    {
      return this.ObjectId == other.ObjectId
             && this.TypeId == other.TypeId;
    }

    public override bool Equals(
      object obj)
    {
      if (null == obj)
      {
        return false;
      }

      if (this == obj)
      {
        return true;
      }

      // An exact type match is required, so an instance of a derived class never equals a base
      // instance.
      if (obj.GetType() != GetType())
      {
        return false;
      }

      return Equals((RunTimeClassifierReflection)obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // unchecked lets the multiplication wrap on overflow; for example, ObjectId 2 and TypeId 5
        // give 794 ^ 5 = 799.
        return (this.ObjectId * 397) ^ ((int)this.TypeId);
      }
    }

    #endregion
  }
}
