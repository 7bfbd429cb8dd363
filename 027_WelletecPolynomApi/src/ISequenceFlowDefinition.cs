using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Интерфейс описания последовательного потока
  /// определяет порядок выполнения любых двух объектов
  /// </summary>
  public interface ISequenceFlowDefinition : IBusinessProcessItemDefinition, INotifyPropertyChanged
  {
    /// <summary>
    /// Псевдоним команды, которая выполняется при выполнении последовательного потока
    /// </summary>
    string CommandName { get; }

    /// <summary>
    /// Код пиктограммы команды, которая выполняется при выполнении последовательного потока
    /// </summary>
    int CommandIconCode { get; }
  }
}
