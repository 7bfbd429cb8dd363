using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Api.Service.Repair.Schema;

/// <summary>
/// Данные по многозначной ассоциации
/// </summary>
public abstract class AssociationRecord
{
    /// <summary>
    /// Данные по многозначной ассоциации
    /// </summary>
    protected AssociationRecord(IRunTimeModelManager modelManager)
    {
        ModelManager = modelManager;
    }

    /// <summary>
    /// Ассоциация
    /// </summary>
    public abstract IRunTimeAssociation? Association { get; }

    /// <summary>
    /// Модель схемы
    /// </summary>
    protected readonly IRunTimeModelManager ModelManager;
}
