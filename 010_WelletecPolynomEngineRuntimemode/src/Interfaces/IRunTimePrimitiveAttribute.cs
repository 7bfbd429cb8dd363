/*
 * Declares a primitive-valued attribute with its data type, stored size, default value and a
 * big-data flag.
 */
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using System;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  /// <summary>
  /// Each data type takes its own bit, from 1 for Integer to 512 for Long, so [Flags] lets values
  /// combine; for example, Integer | Long gives 513, and Unknown is 0, the empty set.
  /// </summary>
  [Flags]
  public enum RunTimePrimitiveDataType : uint
  {
    Unknown = 0,
    Integer = 1 << 0,
    Double = 1 << 1,
    String = 1 << 2,
    Boolean = 1 << 3,
    Image = 1 << 4,
    Rtf = 1 << 5,
    DateTime = 1 << 6,
    Binary = 1 << 7,
    Guid = 1 << 8,
    Long = 1 << 9,
  }

  public interface IRunTimePrimitiveAttribute : IRunTimeAttribute
  {
    RunTimePrimitiveDataType DataType { get; }
    int PersistentDataSize { get; }
    object DefaultValue { get; }
    bool IsBigDataType { get; }
  }
}
