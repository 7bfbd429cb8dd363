namespace Welletec.Polynom.Engine.Metamodel.Enums
{
  /// <summary>Вид элементов модели</summary>
  public enum ElementKind {
    /// <summary>Метакласс не определен</summary>
    None,
    /// <summary>Класс</summary>
    Class,
    /// <summary>Ассоциация</summary>
    Association,
    /// <summary>Перечисление</summary>
    Enumeration,
    /// <summary>Интерфейс</summary>
    Interface,
    /// <summary>Конец ассоциации</summary>
    AssociationEnd,
    /// <summary>Атрибут класса</summary>
    ClassAttribute,
    /// <summary>Модель</summary>
    Model,
    /// <summary>Пакет</summary>
    Package,
    /// <summary>Операция</summary>
    Operation
  }
}
