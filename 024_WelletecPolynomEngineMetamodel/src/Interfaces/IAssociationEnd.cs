namespace Welletec.Polynom.Engine.Metamodel.Interfaces
{
  using Welletec.Polynom.Engine.Metamodel.Enums;

  /// <summary>
  /// Часть ассоциации
  /// </summary>
  public interface IAssociationEnd : IProperty
  {
    /// <summary>
    /// Агрегация части
    /// </summary>
    AggregationKind Aggregation { get; set; }

    /// <summary>
    /// Квалифицированные части
    /// </summary>
    IElementCollection<IQualifier> Qualifiers { get; }

    /// <summary>
    /// Можно ли по ассоциации осуществлять навигацию к объекту
    /// </summary>
    bool IsNavigable { get; set; }

    /// <summary>
    /// Часть, противоположная данной
    /// </summary>
    IAssociationEnd OtherEnd { get; }

    /// <summary>
    /// Ассоциация, объявляющая часть
    /// </summary>
    IAssociation Owner { get; }

    /// <summary>
    /// Замещенная часть ассоциации
    /// </summary>
    IAssociationEnd RedefinedAssociationEnd { get; set; }
    /// <summary>
    /// Ends whose RedefinedAssociationEnd refers to this one.
    /// </summary>
    IElementCollection<IAssociationEnd> RedefiningAssociationEnds { get; }
    /// <summary>
    /// Ends that this end subsets, and below, ends that subset it.
    /// </summary>
    IElementCollection<IAssociationEnd> SubsettedAssociationEnds { get; }
    IElementCollection<IAssociationEnd> SubsettingAssociationEnds { get; }

    /// <summary>
    /// Qualifiers are created and deleted through the end that holds them.
    /// </summary>
    IQualifier CreateQualifier(System.Guid id, string name, VisibilityKind visibility);
    IQualifier CreateQualifier(string name, VisibilityKind visibility);
    void DeleteQualifier(IQualifier qualifier);
  }
}
