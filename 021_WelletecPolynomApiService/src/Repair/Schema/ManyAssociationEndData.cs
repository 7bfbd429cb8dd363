using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Api.Service.Repair.Schema;

/// <summary>
/// Данные для одного конца ассоциации
/// </summary>
public readonly struct ManyAssociationEndData
{
    /// <summary>
    /// Данные для одного конца ассоциации
    /// </summary>
    public ManyAssociationEndData(IRunTimeAssociationEnd end, int oid, short cid, bool isNull)
    {
        AssociationEnd = end;
        Oid = oid;
        Cid = cid;
        IsNull = isNull;
    }

    /// <summary>
    /// Конец ассоциации
    /// </summary>
    public IRunTimeAssociationEnd AssociationEnd { get; }

    /// <summary>
    /// Имя конца ассоциации
    /// </summary>
    public string EndName => AssociationEnd.Name;

    /// <summary>
    /// Имя типа класса конца ассоциации
    /// </summary>
    public string TypeName => AssociationEnd.Classifier.Name;

    /// <summary>
    /// Идентификатор типа класса конца ассоциации
    /// </summary>
    public int TypeId => AssociationEnd.Classifier.TypeId;

    /// <summary>
    /// Является конец ассоциации композитной
    /// </summary>
    public bool IsComposite => AssociationEnd.IsComposite;

    /// <summary>
    /// Идентификаторы ассоц. объектов, на которые указывает ассоциация
    /// </summary>
    public int Oid { get; }

    /// <summary>
    /// Идентификатор типа объекта, на который указывает ассоциация
    /// </summary>
    public short Cid { get; }

    /// <summary>
    /// Пустая ли ассоциация
    /// </summary>
    public bool IsNull { get; }
}
