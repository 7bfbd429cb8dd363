namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  /// <summary>
  /// Обработтичк события изменения свойства
  /// </summary>
  /// <param name="sender">Источник события</param>
  /// <param name="eventArgs">Аргументы события</param>
  public delegate void PropChangeEventHandler(object sender, PropChangeEventArgs eventArgs);
}
