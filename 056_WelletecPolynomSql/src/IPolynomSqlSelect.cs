/*
 * A parameterised query command whose Select call returns a disposable row reader.
 */
using System;

namespace Welletec.Polynom.Sql
{
    public interface IPolynomSqlSelect : IPolynomSqlCmdWithParams, IDisposable
    {
        IPolynomSqlReader Select();
    }
}
