/*
 * Hands out insert commands for a table and select, update and delete commands built from SQL
 * text. The work is finished with Commit or Rollback.
 */
using System;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Sql
{
    public interface IPolynomSqlTransaction : IDisposable
    {
        IPolynomSqlInsert CreateSqlInsert(ITable table);

        IPolynomSqlSelect CreateSqlSelect(string selectSql);

        IPolynomSqlUpdate CreateSqlUpdate(string updateSql);

        IPolynomSqlDelete CreateSqlDelete(string deleteSql);

        void Commit();

        void Rollback();
    }
}
