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

    /// <summary> A row count under the alias VALUE (the session mapper's existence checks read it as a count). </summary>
    None
};
