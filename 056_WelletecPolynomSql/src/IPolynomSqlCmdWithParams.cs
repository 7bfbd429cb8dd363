/*
 * Lets select, update and delete commands bind a named, typed parameter value.
 */
using System.Data;

namespace Welletec.Polynom.Sql
{
    public interface IPolynomSqlCmdWithParams
    {
        void SetParameterValue(string parameterName, DbType type, object value);
    }
}
