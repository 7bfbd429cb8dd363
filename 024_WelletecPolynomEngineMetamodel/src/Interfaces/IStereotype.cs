namespace Welletec.Polynom.Engine.Metamodel.Interfaces
{
  using System;
  using Welletec.Polynom.Engine.Metamodel.Enums;

  /// <summary>
  /// Стереотип
  /// </summary>
  public interface IStereotype : IClassifier
  {
    /// <summary>
    /// Множество классификаторов, к которым применим этот стереотип
    /// </summary>
    IPureCollection<ElementKind> ElementKinds { get; }

    /// <summary>
    /// Родительский стереотип
    /// </summary>
    IStereotype SuperStereotype { get; set; }

    /// <summary>
    /// Все предки стереотипа
    /// </summary>
    IElementCollection<IStereotype> AllSuperStereotypes { get; }

    /// <summary>
    /// Дети стереотипа
    /// </summary>
    IElementCollection<IStereotype> SubStereotypes { get; }

    /// <summary>
    /// Атрибуты данного стереотипа
    /// </summary>
    IElementCollection<IStereotypeAttribute> Attributes { get; }

    /// <summary>
    /// Все атрибуты данного стереотипа, включая атрибуты предков.
    /// Если имена совпадают, будет показан атрибут ближайшего в иерархии предка
    /// </summary>
    IElementCollection<IStereotypeAttribute> AllAttributes { get; }

    /// <summary>
    /// Получить свойство стереотипа
    /// </summary>
    /// <param name="name">Имя свойства</param>
    IStereotypeAttribute this[string name] { get; }

    /// <summary>
    /// Включить указанный тип в элементов, к которым может быть применен данный стереотип
    /// </summary>
    /// <param name="kind">Тип элемента</param>
    /// <param name="index">Порядковый номер вида в сортированном списке при добавлении</param>
    void AddKind(ElementKind kind, int index = -1);

    /// <summary>
    /// Исключить указанный тип из элементов, к которым может быть применен данный стереотип
    /// </summary>
    /// <param name="kind">Тип элемента</param>
    int RemoveKind(ElementKind kind);

    /// <summary>
    /// Добавить тип элемента, к которому может применяться данный стереотип
    /// </summary>
    /// <param name="kind">Тип элемента</param>
    void AddElementKind(ElementKind kind);

    /// <summary>
    /// Убрать тип элемента, к которому может применяться данный стереотип
    /// </summary>
    /// <param name="kind">Тип элемента</param>
    void RemoveElementKind(ElementKind kind);

    /// <summary>
    /// Добавить свойство стереотипа
    /// </summary>
    /// <param name="id">Идентификатор свойства</param>
    /// <param name="name">Имя свойства</param>
    /// <param name="type">Базовый тип свойства</param>
    /// <returns>Созданный атрибут, представляющий свойство стереотипа</returns>
    IStereotypeAttribute CreateAttribute(Guid id, string name, ClassifierType type);

    /// <summary>
    /// Добавить свойство стереотипа
    /// </summary>
    /// <param name="id">Идентификатор свойства</param>
    /// <param name="name">Имя свойства</param>
    /// <returns>Созданный атрибут, представляющий свойство стереотипа</returns>
    IStereotypeAttribute CreateAttribute(Guid id, string name);

    /// <summary>
    /// Добавить свойство стереотипа
    /// </summary>
    /// <param name="name">Имя свойства</param>
    /// <param name="type">Базовый тип свойства</param>
    /// <returns>Созданный атрибут, представляющий свойство стереотипа</returns>
    IStereotypeAttribute CreateAttribute(string name, ClassifierType type);

    /// <summary>
    /// Создать атрибут стереотипа
    /// </summary>
    /// <param name="name">Имя свойства</param>
    /// <returns>Созданный атрибут, представляющий свойство стереотипа</returns>
    new IStereotypeAttribute CreateAttribute(string name);

    /// <summary>
    /// Добавить свойство стереотипа
    /// </summary>
    /// <param name="id">Идентификатор свойства</param>
    /// <param name="name">Имя свойства</param>
    /// <param name="typeClassifier">Базовый тип свойства</param>
    /// <returns>Созданный атрибут, представляющий свойство стереотипа</returns>
    IStereotypeAttribute CreateAttribute(Guid id, string name, ITypeClassifier typeClassifier);

    /// <summary>
    /// Добавить свойство стереотипа
    /// </summary>
    /// <param name="name">Имя свойства</param>
    /// <param name="typeClassifier">Базовый тип свойства</param>
    /// <returns>Созданный атрибут, представляющий свойство стереотипа</returns>
    IStereotypeAttribute CreateAttribute(string name, ITypeClassifier typeClassifier);

    /// <summary>
    /// Удалить свойство стереотипа
    /// </summary>
    /// <param name="attribute">Атрибут, представляющий свойство стереотипа</param>
    void DeleteAttribute(IStereotypeAttribute attribute);
  }
}
