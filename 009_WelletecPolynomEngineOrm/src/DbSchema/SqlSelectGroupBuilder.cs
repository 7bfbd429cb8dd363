/*
 * Joins two select builders into one set operation. It renders the left query in the dialect's
 * parentheses, then the set keyword, then the right query in parentheses. The constructor copies
 * the left query's columns into this builder. Name lookups search the left query first and then
 * the right one. The text is cached in Command after the first successful render.
 */
using System;
using System.Linq;
using System.Text;
using Welletec.Polynom.Engine.Orm.DbSchema;
using Welletec.Polynom.Engine.Orm.Enums;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

internal abstract class SqlSelectGroupBuilder : SqlSelectBuilder, ISqlSelectGroupBuilder
{
    /// <summary>
    /// Read only when SelectType is Union, where true picks UNION ALL over UNION.
    /// </summary>
    private readonly bool _unionAll;

    protected SqlSelectGroupBuilder(
        IDriver driver, SelectGroupType selectType,
        ISqlSelectBuilder leftSelectBuilder, ISqlSelectBuilder rightSelectBuilder,
        bool unionAll) : base(driver)
    {
        _unionAll = unionAll;
        SelectType = selectType;
        LeftSelectBuilder = leftSelectBuilder;
        RightSelectBuilder = rightSelectBuilder;

        // AddColumn keys columns by alias with TryAdd, so for repeated aliases the first column
        // wins; the right query's columns are not copied.
        foreach (var column in LeftSelectBuilder.Columns)
        {
            this.AddColumn(column);
        }
    }

    /// <summary>
    /// Преобразовывает команду в строку.
    /// </summary>
    /// <returns>Команда в виде строки.</returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public override string ToCommandText()
    {
        // Once the text is cached, later changes to either side no longer show up in it.
        if (Command != null)
        {
            return Command;
        }

        var sb = new StringBuilder(256);
        sb.Append(this.Dialect.OpenParen).Append(LeftSelectBuilder.ToCommandText()).AppendLine(this.Dialect.ClosedParen);

        switch (this.SelectType)
        {
            case SelectGroupType.Union:
                sb.AppendLine(_unionAll ? "UNION ALL" : "UNION");
                break;

            case SelectGroupType.Intersect:
                sb.AppendLine("INTERSECT");
                break;

            case SelectGroupType.Except:
                sb.AppendLine("EXCEPT");
                break;

            default:
                // Thrown before anything is cached, so Command stays null.
                throw new ArgumentOutOfRangeException(nameof(SelectType));
        }

        sb.Append(this.Dialect.OpenParen).Append(RightSelectBuilder.ToCommandText()).AppendLine(this.Dialect.ClosedParen);

        return Command = sb.ToString();
    }

    public SelectGroupType SelectType { get; }

    public ISqlSelectBuilder LeftSelectBuilder { get; }

    public ISqlSelectBuilder RightSelectBuilder { get; }

    #region Public method
    public override bool TryGetColumnInfo(string name, out ColumnInfo columnInfo)
    {
        return LeftSelectBuilder.TryGetColumnInfo(name, out columnInfo)
               ||
               RightSelectBuilder.TryGetColumnInfo(name, out columnInfo);
    }            
    #endregion

}
