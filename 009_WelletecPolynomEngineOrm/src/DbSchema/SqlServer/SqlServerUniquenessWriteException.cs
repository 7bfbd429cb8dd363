using Microsoft.Data.SqlClient;
using Welletec.Polynom.Engine.Orm.Exceptions;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary> Uniqueness violation as SQL Server reports it (errors 2601 and 2627). </summary>
    public class SqlServerUniquenessWriteException : UniquenessWriteException
    {
        private static readonly System.Text.RegularExpressions.Regex Pattern = new(
            @"object '(?<table>[^']*)' with unique index '(?<index>[^']*)'.*?value is \((?<value>.*)\)",
            System.Text.RegularExpressions.RegexOptions.Singleline);

        public SqlServerUniquenessWriteException(SqlException exception) : base(exception)
        {
            var match = Pattern.Match(exception.Message);
            if (!match.Success)
                return;
            TableName = match.Groups["table"].Value;
            IndexName = match.Groups["index"].Value;
            Value = match.Groups["value"].Value;
        }
    }
}
