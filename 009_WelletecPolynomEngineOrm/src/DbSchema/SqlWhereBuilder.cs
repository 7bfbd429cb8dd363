using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Npgsql;

using Welletec.Polynom.Engine.Orm.Interfaces;
namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// Построитель WHERE оператора инструкций языка SQL используемый для описания семейства диалектов SQL.
/// </summary>
internal class SqlWhereBuilder : SqlCommandBuilder, ISqlWhereBuilder
{

    public SqlWhereBuilder(IDriver driver) : base(driver)
    {

    }



    #region Property




    #endregion

    #region Public method
    /// <inheritdoc/>
    public ISqlSearchConditionTree ConditionTree { get; protected set; }
        
    /// <summary>
    /// Возвращает признак, того, что WHERE оператор не пустой и его необходимо преобразует в строку.
    /// </summary>
    /// <returns>Тру если WHERE оператор не пустой.</returns>
    public bool Any()
    {
        // Requires ConditionTree to be assigned; an empty tree has a null Root.
        return ConditionTree.Root != null;
    }

    /// <summary>
    /// Преобразовывает команду WHERE в строку.
    /// </summary>
    /// <returns>Команда в виде строки.</returns>
    public override string ToCommandText()
    {
        try
        {
            if (!Any())
            {
                // An empty WHERE yields an empty string, so callers can append it unconditionally.
                return string.Empty;
            }

            // The check for emptiness comes before the cache, so a tree that is emptied later is
            // still reported as empty.
            if (Command != null)
            {
                return Command;
            }

            var sb = new StringBuilder(256);
            sb.Append("WHERE ").Append(ConditionTree.ToCommandText());

            return Command = sb.ToString();
        }
        catch (Exception e)
        {
            Trace.WriteLine($"[{nameof(SqlWhereBuilder)}.{nameof(ToCommandText)}] error text: " + e.Message);
            // The exception is re-thrown with the same message and the original kept as
            // InnerException after being traced.
            throw new Exception(e.Message, e);
        }

    }
    #endregion

}
