/*
 * A parameterised delete command that runs on Delete and is disposable.
 */
using System;

namespace Welletec.Polynom.Sql
{
    public interface IPolynomSqlDelete : IPolynomSqlCmdWithParams, IDisposable
    {
        void Delete();
    }
}
