using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Класс, описывающий условие для WHERE блока sql-запроса.
    /// </summary>
    class SqlServerSearchCondition : SqlSearchCondition
    {
        /// <summary>
        /// Конструктор (CompMethod - Exists, NotExists)
        /// </summary>
        /// <param name="parent">SqlCommandBuilder владелец, может быть SqlSelectBuilder, SqlInsertBuilder, SqlUpdateBuilder, SqlDeleteBuilder.</param>
        /// <param name="leftColumnInfo">Левая колонка условия.</param>
        /// <param name="compMethod">Метод сравнения.</param>
        public SqlServerSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod)
            : base(parent, leftColumnInfo, compMethod)
        { }

        /// <summary>
        /// Конструктор (CompMethod - Equal, NotEqual, Great, Less, LessOrEqual, GreatOrEqual)
        /// </summary>
        /// <param name="parent">SqlCommandBuilder владелец, может быть SqlSelectBuilder, SqlInsertBuilder, SqlUpdateBuilder, SqlDeleteBuilder.</param>
        /// <param name="leftColumnInfo">Левая колонка условия.</param>
        /// <param name="compMethod">Метод сравнения.</param>
        /// <param name="rightColumnInfo">Правая колонка условия.</param>
        public SqlServerSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod, ColumnInfo rightColumnInfo)
            : base(parent, leftColumnInfo, compMethod, rightColumnInfo)
        { }

        /// <summary>
        /// Конструктор (CompMethod - Equal, NotEqual, Great, Less, LessOrEqual, GreatOrEqual)
        /// </summary>
        /// <param name="parent">SqlCommandBuilder владелец, может быть SqlSelectBuilder, SqlInsertBuilder, SqlUpdateBuilder, SqlDeleteBuilder.</param>
        /// <param name="leftColumnInfo">Левая колонка условия.</param>
        /// <param name="compMethod">Метод сравнения.</param>
        /// <param name="parameterName">Имя параметра.</param>
        public SqlServerSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod, string parameterName)
            : base(parent, leftColumnInfo, compMethod, parameterName)
        { }

        /// <summary>
        /// Конструктор (CompMethod - LikeAbsolute, LikeRightRelative, AnyIn)
        /// </summary>
        /// <param name="parent">SqlCommandBuilder владелец, может быть SqlSelectBuilder, SqlInsertBuilder, SqlUpdateBuilder, SqlDeleteBuilder.</param>
        /// <param name="leftColumnInfo">Левая колонка условия.</param>
        /// <param name="compMethod">Метод сравнения.</param>
        /// <param name="subQuery">Вложенный sql-запрос.</param>
        public SqlServerSearchCondition(ISqlCommandBuilder parent, ColumnInfo leftColumnInfo, ComparisonMethod compMethod, ISqlSelectBuilder subQuery)
            : base(parent, leftColumnInfo, compMethod, subQuery)
        { }
    }
}
