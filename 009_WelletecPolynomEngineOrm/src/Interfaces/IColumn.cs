using System;
using System.Data;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Orm.Resources;

namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary> Колонка таблицы. </summary>
public interface IColumn : IRelationalElement
{
    /// <summary>
    /// The table, view or other owner the column belongs to.
    /// </summary>
    IColumnOwnership Table { get; }

    /// <summary> Значение по умолчанию. </summary>
    object DefaultValue { get; set; }

    /// <summary> Является ли колонка ключевой? </summary>
    bool IsIdentity { get; set; }

    /// <summary> Длина. </summary>
    int Length { get; set; }

    /// <summary> Значения NULL допустимы? </summary>
    bool Nullable { get; set; }

    /// <summary> Длина целой части. </summary>
    int Precision { get; set; }

    /// <summary> Длина дробной части. </summary>
    int Scale { get; set; }

    /// <summary> Тип данных. </summary>
    DbType Type { get; set; }

    /// <summary> Является ли колонка уникальной? </summary>
    bool Unique { get; set; }

    /// <summary>
    /// Tells whether the column type is a string type, which fits the string size limits of the
    /// dialect.
    /// </summary>
    public bool IsString { get; }

    /// <summary>
    /// Tells whether the column holds binary data, which fits the blob size limit of the dialect.
    /// </summary>
    public bool IsBlob { get; }

}
