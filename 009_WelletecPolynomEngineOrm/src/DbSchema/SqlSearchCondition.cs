/*
 * Renders one comparison of a search condition as left operand, operator and right operand. The
 * left side is the left column, except for ANY, ALL and EXISTS. The comparison method decides
 * whether the right side is a parameter name, a right column, a subquery or a literal list taken
 * from Value. IgnoreCase wraps string operands in the dialect's upper-case function. The rendered
 * text is cached in Command after the first call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

internal abstract partial class SqlSearchCondition : SqlCommandBuilder, ISqlSearchCondition
{
    private bool _ignoreCase;

    /// <summary>
    /// Compares against another column. ParameterName is set to empty so that SetRightString falls
    /// through to RightColumnInfo.
    /// </summary>
    protected SqlSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod,
        ColumnInfo rightColumnInfo) : this(parent, leftColumnInfo, compMethod)
    {
        ParameterName = string.Empty;
        RightColumnInfo = rightColumnInfo;
    }

    protected SqlSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod,
        string parameterName) : this(parent, leftColumnInfo, compMethod)
    {
        // An empty name is rejected along with null, because an empty ParameterName is how the
        // right-column form is recognised when rendering.
        if (string.IsNullOrEmpty(parameterName)) throw new ArgumentNullException(nameof(parameterName));

        ParameterName = parameterName;
    }

    protected SqlSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod,
        ISqlSelectBuilder subQuery) : this(parent, leftColumnInfo, compMethod)
    {
        SubQuery = subQuery ?? throw new ArgumentNullException(nameof(subQuery));
    }

    #region Public Properties

    public bool IgnoreCase
    {
        // Case folding applies only to string columns. Setting this to true on any other column
        // type reads back as false.
        get => _ignoreCase && LeftColumnInfo.Type == DbType.String;
        set => _ignoreCase = value;
    }

    public ComparisonMethod ComparisonMethod { get; }

    public ColumnInfo LeftColumnInfo { get; }

    public string ParameterName { get; }

    private ColumnInfo RightColumnInfo { get; }

    public ISqlSelectBuilder SubQuery { get; private set; }

    public virtual object Value { get; set; }

    #endregion

    #region Public Methods

    /// <summary>
    /// Replaces any current subquery with a new select on table that returns only column. The
    /// select is handed back so the caller can add its own conditions.
    /// </summary>
    public ISqlSelectBuilder CreateSubQueryForWhereIn(ITable table, ColumnInfo column)
    {
        SubQuery = table.CreateSelectCommand();
        SubQuery.AddColumn(column);
        return SubQuery;
    }

    public void SetSubQuery(ISqlSelectBuilder subQuery)
    {
        SubQuery = subQuery;
    }

    /// <summary>
    /// For ANY, ALL and EXISTS the left column is not written, so the output starts with the operator.
    /// </summary>
    protected void SetLeftString(StringBuilder commandText)
    {
        if (ComparisonMethod != ComparisonMethod.All && ComparisonMethod != ComparisonMethod.Any && ComparisonMethod != ComparisonMethod.Exist)
            FormatIgnoreCase(commandText, LeftColumnInfo.FullName);
    }

    protected virtual void SetComparisonMethodString(StringBuilder commandText)
    {
        // The operator's description is padded with one space on each side.
        commandText.Append(' ').Append(ComparisonMethod.GetDescription()).Append(' ');
    }

    /// <summary>
    /// Writes the items of Value as inline literals, not parameters, separated by
    /// Dialect.CommaSpace. For Guid columns each item first goes through Driver.FormatGuidValue.
    /// Strings are quoted with embedded quotes doubled, so it's becomes 'it''s', and they may be
    /// upper-cased. Identifiers write their ObjectId, and dates use the invariant pattern
    /// yyyy-MM-dd HH:mm:ss.fff in quotes. Other formattable values use the invariant culture, so
    /// 1.5 never becomes 1,5.
    /// </summary>
    private void FormatInExpression(StringBuilder commandText)
    {
        bool first = false;
        foreach (object item in (IEnumerable<object>)Value)
        {
            if (first)
                commandText.Append(Dialect.CommaSpace);
            else
                first = true;

            var val = item;

            if (LeftColumnInfo.Type == DbType.Guid)
                val = Driver.FormatGuidValue(val);

            if (val is string)
                FormatIgnoreCase(commandText,
                    "'" + Convert.ToString(val, CultureInfo.InvariantCulture).Replace("'", "''") + "'");
            else if (val is CoreObjectIdentifier id)
                commandText.Append(id.ObjectId);
            else if (val is DateTime dt)
                commandText.Append('\'').Append(dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)).Append('\'');
            else if (val is IFormattable formattable)
                commandText.Append(formattable.ToString(null, CultureInfo.InvariantCulture));
            else
                commandText.Append(val);
        }
    }

    private void FormatIgnoreCase(StringBuilder commandText, string part)
    {
        // Dialect.Upper is applied only when IgnoreCase holds and the column's own IsString flag
        // is also set.
        if (IgnoreCase && LeftColumnInfo.Column.IsString)
            commandText.Append(Dialect.Upper(part));
        else
            commandText.Append(part);
    }

    private void SetRightString(StringBuilder commandText)
    {
        switch (ComparisonMethod)
        {
            // Null and NotNull take no right operand, so nothing follows the operator.
            case ComparisonMethod.Null:
            case ComparisonMethod.NotNull:
                return;

            case ComparisonMethod.Any:
            case ComparisonMethod.All:
            case ComparisonMethod.Exist:
            case ComparisonMethod.In:
            case ComparisonMethod.NotIn:
                commandText.Append(Dialect.OpenParen);
                // A subquery takes precedence over Value. Without a subquery, Value must be an
                // IReadOnlyCollection<object>, otherwise InvalidOperationException is thrown. An
                // empty collection yields empty parentheses.
                if (SubQuery != null)
                    commandText.Append(SubQuery.ToCommandText());
                else if (Value is IReadOnlyCollection<object>)
                {
                    FormatInExpression(commandText);
                }
                else
                    throw new InvalidOperationException();

                commandText.Append(Dialect.ClosedParen);
                break;

            default:
                string right;

                // The order of precedence is parameter name, then right column, then subquery in
                // parentheses. If none of these is set, InvalidOperationException is thrown.
                if (!string.IsNullOrEmpty(ParameterName))
                    right = Dialect.FormatNameForParameter(ParameterName);
                else if (!RightColumnInfo.IsEmpty)
                    right = RightColumnInfo.FullName;
                else if (SubQuery != null)
                    right = $"{Dialect.OpenParen} {SubQuery.ToCommandText()} {Dialect.ClosedParen}";
                else
                    throw new InvalidOperationException();

                FormatIgnoreCase(commandText, right);
                break;
        }
    }


    public override string ToCommandText()
    {
        // Dialect is checked before the cache. The three parts must be written in this order
        // because each one appends to the same builder.
        if (Dialect == null) throw new ArgumentNullException(nameof(Dialect));

        if (Command != null) return Command;

        var commandText = new StringBuilder(256);

        SetLeftString(commandText);
        SetComparisonMethodString(commandText);
        SetRightString(commandText);

        return Command = commandText.ToString();
    }

    #endregion
}
