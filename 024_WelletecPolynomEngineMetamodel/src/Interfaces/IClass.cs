namespace Welletec.Polynom.Engine.Metamodel.Interfaces
{
  /// <summary>Класс</summary>
  public interface IClass : IBehavioredClassifier
  {
    /// <summary>
    /// Direct parent class; AllSuperClasses holds every ancestor.
    /// </summary>
    IClass SuperClass { get; set; }
    IElementCollection<IClass> AllSuperClasses { get; }

    /// <summary>
    /// Абстрактный класс
    /// </summary>
    bool IsAbstract { get; set; }

    /// <summary>
    /// Финальный класс
    /// </summary>
    bool IsLeaf { get; set; }

    /// <summary>
    /// The association this class stands for; IsAssociation reports whether it stands for one.
    /// </summary>
    IAssociation Association { get; set; }
    bool IsAssociation { get; }
    /// <summary>
    /// Role names; UpdateRole replaces the name at the given index.
    /// </summary>
    IPureCollection<string> Roles { get; }
    IElementCollection<IClass> SubClasses { get; }

    /// <summary>
    /// Признак того, что экземпляры этого класса хранятся в базе данных
    /// </summary>
    bool IsPersistent { get; set; }

    /// <summary>
    /// Статический класс (<c>IsAbstract</c> и <c>IsLeaf </c>)
    /// </summary>
    bool IsStatic { get; set; }

    void UpdateRole(int index, string roleName);
  }
}
