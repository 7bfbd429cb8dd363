using System;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Хранит значение свойства в виде массива byte-ов 
  /// </summary>
  public interface IRawPropertyValueData : IPropertyValueData, Common.Values.Raw.IRawValue, IDisposable
  {
    /// <summary>
    /// Бинарное значение свойства
    /// </summary>
    byte[] Value { get; }
    /// <summary>
    /// Indicates whether the property value is empty
    /// </summary>
    bool IsEmpty { get; }

    /// <summary>
    /// Размер бинарных данных
    /// </summary>
    int Size { get; }
  }
}
