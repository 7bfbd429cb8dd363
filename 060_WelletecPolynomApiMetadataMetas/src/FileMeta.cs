using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FileMeta
  /// <summary>
  /// Файл
  /// </summary>
  public class FileMeta : ApiObjectMeta
  {
    #region Конструктор
    /// <summary>
    /// FileMeta derives straight from ApiObjectMeta, so every interface, including id, name and
    /// delete, has to be registered explicitly below.
    /// </summary>
    public FileMeta(
      ObjectType objectType,
      IntfPropertyOwnerMeta intfPropertyOwnerMeta,
      IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
      IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
      IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
      IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
      IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
      IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) 
      : 
      base(objectType)
    {
      RegisterInterface<IntfPropertyOwnerMeta>(intfPropertyOwnerMeta);
      RegisterInterface<IntfPropertyValueOwnerMeta>(intfPropertyValueOwnerMeta);
      RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
      RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
      RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
      RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
      RegisterInterface<IntfAbleToHaveDescriptionMeta>(intfAbleToHaveDescriptionMeta);
      // Document is a role referring to the document linked to the file.
      Document = RegisterAttributeMeta(nameof(Document), MemberTypes.Role);
      // Per its doc, for files generated from HTML, reports or mechanism methods, CreationDate is
      // set to ModificationDate instead of a source date.
      CreationDate = RegisterAttributeMeta(nameof(CreationDate), MemberTypes.Attribute);
      ModificationDate = RegisterAttributeMeta(nameof(ModificationDate), MemberTypes.Attribute);
      // Per its doc, Size is 0 for files that are links, so zero does not by itself mean an empty
      // file. Use IsEmpty for that.
      Size = RegisterAttributeMeta(nameof(Size), MemberTypes.Attribute);
      // Body is a role whose Value is a byte array.
      Body = RegisterAttributeMeta(nameof(Body), MemberTypes.Role);
      // Per its doc, IsEmpty is true only when the file has neither an external source nor
      // buffered data.
      IsEmpty = RegisterAttributeMeta(nameof(IsEmpty), MemberTypes.Attribute);
      FilesOwner = RegisterAttributeMeta(nameof(FilesOwner), MemberTypes.Role);
    }
    #endregion //Конструктор

    #region Свойство: Документ
    /// <summary>
    /// Документ
    /// </summary>
    /// <remarks>
    /// Ссылка на документ, связанный с файлом.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta Document { get; }
    #endregion //Свойство: Документ
    
    #region Свойство: Дата создания
    /// <summary>
    /// Дата создания
    /// </summary>
    /// <remarks>
    /// Дата создания файла внешнего источника. Для файлов, создаваемых из html, отчетов, преобразованных в html, а также при помощи методов механизма, значение свойства установлено в свойство ModificationDate.
    /// 
    /// Тип возвращаемого значения: Дата и время
    /// </remarks>
    public AttributeMeta CreationDate { get; }
    #endregion //Свойство: Дата создания
    
    #region Свойство: Дата последнего изменения
    /// <summary>
    /// Дата последнего изменения
    /// </summary>
    /// <remarks>
    /// Дата последнего изменения файла во внешнем источнике.
    /// 
    /// Тип возвращаемого значения: Дата и время
    /// </remarks>
    public AttributeMeta ModificationDate { get; }
    #endregion //Свойство: Дата последнего изменения

    #region Свойство: Размер файла
    /// <summary>
    /// Размер файла
    /// </summary>
    /// <remarks>
    /// Определяет размер тела файла. Для файлов, являющихся ссылками, значение этого свойства равно нулю.
    /// 
    /// Тип возвращаемого значения: Целое
    /// </remarks>
    public AttributeMeta Size { get; }
    #endregion //Свойство: Размер файла

    #region Свойство: Тело
    /// <summary>
    /// Тело
    /// </summary>
    /// <remarks>
    /// Определяет значение тела файла. Значение свойства Body::Value имеет тип byte[]. Этот тип выбран для совместимости с типами, поддерживаемыми протоколом TCP.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta Body { get; }
    #endregion //Свойство: Тело

    #region Свойство: Пусто?
    /// <summary>
    /// Пусто?
    /// </summary>
    /// <remarks>
    /// Определяет, пустой ли текущий файл. Под пустым файлом понимается файл без внешнего источника и буферизованных данных.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public AttributeMeta IsEmpty { get; }
    #endregion //Свойство: Пусто?

    #region Свойство: Файловый контейнер
    /// <summary>
    /// Файловый контейнер
    /// </summary>
    /// <remarks>
    /// Определяет объект, содержащий файл.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public AttributeMeta FilesOwner { get; }
    #endregion //Свойство: Файловый контейнер

  }
  #endregion //Класс: FileMeta
}
