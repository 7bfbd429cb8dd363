namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary> Функции агрегатов. </summary>
public enum AggregateFunction
{
    /// <summary> Количество. </summary>
    Count,

    /// <summary> Максимум. </summary>
    Max,

    /// <summary> Минимум. </summary>
    Min,

    /// <summary> No function: the column expression as it stands. </summary>
    None
};
