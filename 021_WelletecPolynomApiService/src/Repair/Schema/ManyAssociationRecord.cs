using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Text;

namespace Welletec.Polynom.Api.Service.Repair.Schema;

/// <summary>
/// Данные многозначной ассоциации
/// </summary>
/// <param name="association">Ассоциация</param>
/// <param name="modelManager">Модель схемы</param>
/// <param name="oid">Идентификаторы ассоц. объектов, на которые указывает ассоциация</param>
/// <param name="endA">Данные для одного конца ассоциации</param>
/// <param name="endB">Данные для другого конца ассоциации</param>
public class ManyAssociationRecord(IRunTimeAssociation? association, IRunTimeModelManager modelManager, int oid, ManyAssociationEndData endA,
    ManyAssociationEndData endB) : AssociationRecord(modelManager)
{
    /// <summary>
    /// Ассоциация
    /// </summary>
    public override IRunTimeAssociation? Association { get; } = association;

    /// <summary>
    /// Данные для одного конца ассоциации
    /// </summary>
    public ManyAssociationEndData EndA { get; } = endA;

    /// <summary>
    /// Данные для другого конца ассоциации
    /// </summary>
    public ManyAssociationEndData EndB { get; } = endB;

    /// <summary>
    /// Идентификаторы ассоц. объектов, на которые указывает ассоциация
    /// </summary>
    public int Oid { get; } = oid;

    /// <summary>
    /// Тип ассоциации
    /// </summary>
    public IRunTimeClass? Type => Association?.AssociationClass;

    /// <summary>
    /// Текстовое представление данных ассоциации
    /// </summary>
    public override string ToString()
    {
        static string EndKindString(IRunTimeAssociationEnd end)
        {
            return end.IsMultiple ? "*" : "1";
        }

        // The type name is looked up from the stored Cid. An id that is not in the model shows as
        // "<unknown type>" instead of throwing.
        string EndString(ManyAssociationEndData data)
        {
            var nullString = data.IsNull ? "Is null" : "Is not null";
            string typeName;
            if (!ModelManager.TryGetClassifier(data.Cid, out var runTimeClass))
                typeName = "<unknown type>";
            else
                typeName = runTimeClass.Name;

            return $"({EndKindString(data.AssociationEnd)}) {data.EndName} (TypeName: {data.TypeName}) = <TypeId: {data.Cid} ({typeName}) | Id:{data.Oid}> {nullString}";
        }

        // Association.Name is read without a null check even though Association is nullable; Type,
        // which is read with ?., prints as empty when it is null.
        var sb = new StringBuilder($"Error: {Association.Name} <TypeId: {Type?.TypeId} | Id:{Oid}>");
        sb.Append(" = [");
        sb.Append(EndString(EndA));
        sb.Append(" | ");
        sb.Append(EndString(EndB));
        sb.Append(']');
        return sb.ToString();
    }
}
