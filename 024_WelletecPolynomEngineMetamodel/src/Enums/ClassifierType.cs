namespace Welletec.Polynom.Engine.Metamodel.Enums
{
  /// <summary>Тип полей объектов</summary>
  public enum ClassifierType {
    /// <summary>Не определен</summary>
    Unknown    =      0,
    /// <summary>Целое</summary>
    Integer    =      1, //  0001
    /// <summary>Строка</summary>
    String     =      2, //  0010
    /// <summary>Вещественное</summary>
    Double     =      3, //  0011
    /// <summary>Логическое</summary>
    Boolean    =      4, //  0100
    /// <summary>Дата и время</summary>
    DateTime   =      5, //  0101
    /// <summary>Двоичный объект</summary>
    Binary     =      6, //  0110
    /// <summary>Отсутствует</summary>
    Void       =      7, //  0111
    /// <summary>Графика</summary>
    Image      =      8, //  1000
    /// <summary>Текст в формате RTF</summary>
    Rtf        =      9, //  1001
    /// <summary>Идентификатор</summary>
    Guid       =     10, //  1010
    /// <summary>Длинное целое</summary>
    Long       =     11, //  1011

    /// <summary>Классификатор</summary>
    Classifier = (1<<10) - 1, // 011_1111_1111
    /// <summary>Класс</summary>
    Class      = 1<<10, // 100_0000_0000
    /// <summary>Интерфейс</summary>
    Interface  = 1<<10 | 1<<0, // 100_0000_0001
    /// <summary>Перечисление</summary>
    Enumeration= 1<<10 | 1<<1, // 100_0000_0010
    /// <summary>Ассоциация</summary>
    Association= 1<<10 | 1<<1 | 1<<0, // 100_0000_0011
    /// <summary>Стереотип</summary>
    Stereotype = 1<<10 | 1<<2, // 100_0000_0100
  }
}
