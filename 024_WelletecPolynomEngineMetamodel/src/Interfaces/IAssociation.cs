namespace Welletec.Polynom.Engine.Metamodel.Interfaces
{
  using Welletec.Polynom.Engine.Metamodel.Enums;

  /// <summary>
  /// Ассоциация
  /// </summary>
  /// <remarks>
  /// <para>
  /// Ассоциация - классификатор, имеет две или более не навигируемых открытых частей, каждая из которых связана с целью. 
  /// Ассоциация может объявляться в рамках класса, интерфейса, перечисления и других классификаторов. 
  /// Одна ассоциация может быть множественной и объявляться в 2-х или более классификаторах.</para>
  /// <para>
  /// Иллюстрация множественных ассоциаций:
  /// <list type="bullet">
  /// <item>
  /// <description>классификатор объявляет 2-е части этой ассоциации и через этот же классификатор н/д к другим классифкаторам;</description>
  /// </item>
  /// <item>
  /// <description>классификатор, который условно обозначим как X, объявляет 2-е части ассоциации, этот же классификатор н/д к 2-м частям, 
  ///  объявленных в других классификаторах Y и Z по одной к Y и к Z, через 2-е части, объявленных в X, навигируются Y и Z.
  /// </description>
  /// </item>
  /// </list>
  /// </para>
  /// </remarks>
  public interface IAssociation : IClassifier
  {
    /// <summary>
    /// Look up association ends by position or by name.
    /// </summary>
    IAssociationEnd this[int index] { get; }
    IAssociationEnd this[string name] { get; }

    /// <summary>
    /// Автоассоциация. Признак, указывает, что в ассоциации две части, которые указывает на один и тот же объект
    /// </summary>
    /// <remarks>
    /// Другими словами, попарные синглетные множественные ассоциации
    /// </remarks>
    bool IsAuto { get; }

    /// <summary>
    /// Ссылка на автоассоциацию A от B 
    /// </summary>
    IAssociation AutoA { get; }

    /// <summary>
    /// Ссылка на автоассоциацию B от A 
    /// </summary>
    IAssociation AutoB { get; }

    /// <summary>
    /// Арность (количество частей)
    /// </summary>
    int Arity { get; }

    /// <summary>
    /// Класс, объявившая ассоциацию (ассоциация по-сути виртуальный класс)
    /// </summary>
    IClass Class { get; set; }

    /// <summary>
    /// Производная части ассоциации
    /// </summary>
    bool IsDerived { get; }

    /// <summary>
    /// Бинарная ассоциация
    /// </summary>
    bool IsBinary { get; set; }

    /// <summary>
    /// Объединяющая ассоциация
    /// </summary>
    bool IsUnion { get; set; }

    /// <summary>
    /// Суперассоциация в случае множественного наследования
    /// </summary>
    IAssociation SuperAssociation { get; set; }
    /// <summary>
    /// Associations that have this one as their super association.
    /// </summary>
    IElementCollection<IAssociation> SubAssociations { get; }

    /// <summary>
    /// Ends declared by this association. Arity counts its parts.
    /// </summary>
    IElementCollection<IAssociationEnd> AssociationEnds { get; }
    /// <summary>
    /// Associations that this one subsets, changed through Subset and Unsubset.
    /// </summary>
    IElementCollection<IAssociation> SubsettedAssociations { get; }
    /// <summary>
    /// Associations that subset this one.
    /// </summary>
    IElementCollection<IAssociation> SubsettingAssociations { get; }
    /// <summary>
    /// The overloads differ only in whether the id and the end type are supplied.
    /// </summary>
    IAssociationEnd CreateAssociationEnd(string name, VisibilityKind visibility);
    IAssociationEnd CreateAssociationEnd(System.Guid id, string name, VisibilityKind visibility);
    IAssociationEnd CreateAssociationEnd(System.Guid id, string name, VisibilityKind visibility, ITypeClassifier classifier);
    IAssociationEnd CreateAssociationEnd(string name, VisibilityKind visibility, ITypeClassifier classifier);

    /// <summary>
    /// Adds an end that already exists, whereas CreateAssociationEnd builds a new one.
    /// </summary>
    void AddAssociationEnd(IAssociationEnd associationEnd);
    void DeleteAssociationEnd(IAssociationEnd associationEnd);

    /// <summary>
    /// Подсоединить ассоциацию
    /// </summary>
    /// <param name="association">Присоединяемая ассоциация</param>
    void Subset(IAssociation association);

    /// <summary>
    /// Отсоединить ассоциацию
    /// </summary>
    /// <param name="association">Отсоединяемая ассоциация</param>
    void Unsubset(IAssociation association);
  }
}
