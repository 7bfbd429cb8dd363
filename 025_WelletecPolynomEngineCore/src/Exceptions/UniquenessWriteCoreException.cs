/*
 * Maps a uniqueness violation reported by the database back to the schema and the runtime model.
 * The copying constructor takes TableName, IndexName and Value from the ORM exception.
 * SetSchemaInfo must run before SetRunTimeInfo, because the latter needs the Table and Index the
 * former finds and does nothing while either is null. The outcome is the runtime Class plus the
 * Members whose persistent names match the index columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение нарушения ограничения уникальности.
    /// </summary>
    public class UniquenessWriteCoreException : UniquenessWriteException
    {        
        /// <summary>
        /// Таблица.
        /// </summary>
        protected ITable Table { get; private set; }
        
        /// <summary>
        /// Индекс.
        /// </summary>
        protected IIndex Index { get; private set; }

        /// <summary>
        /// Класс.
        /// </summary>
        public IRunTimeClass Class { get; private set; }

        /// <summary>
        /// Члены.
        /// </summary>
        public List<IRunTimeClassifierMember> Members { get; } = new();

        /// <summary>
        /// Устанавливает информацию о схеме БД.
        /// </summary>
        /// <param name="schema">Схема.</param>
        public void SetSchemaInfo(ISchema schema)
        {
            if (!string.IsNullOrEmpty(TableName) && !string.IsNullOrEmpty(IndexName))
            {
                var parts = TableName.Split('.');                
                // A schema-qualified name such as dbo.Users yields Users, and a name with no dot
                // is used whole. With more than one dot, only the second segment is kept.
                var name = parts.Length > 1 ? parts[1] : TableName;
                
                Table = schema.Tables
                    .FirstOrDefault(c => name.Equals(c.Name));
                
                if (Table != null)
                {
                    // This matches by containment, not equality: the reported index name only has
                    // to include a schema index name, and the first such index is taken.
                    Index = Table.Indexes.FirstOrDefault(i => IndexName.Contains(i.Name));
                }
            }                  
        }

        /// <summary>
        /// Устанавливает информацию о рантайм-модели.
        /// </summary>
        /// <param name="manager">Менеджер рантайм-моделей.</param>
        public void SetRunTimeInfo(IRunTimeModelManager manager)
        {
            if (Table != null && Index != null)
            {
                Class = manager.AllClasses.FirstOrDefault(c => Equals(c.PersistentName, Table.Name));

                if (Class != null)
                {
                    foreach (var column in Index.Columns)
                    {
                        // This picks the first member whose persistent name includes the column
                        // name; a column with no match is skipped.
                        var member = Class.Members.FirstOrDefault(r => r.PersistentName.Contains(column.Name));
                        if (member != null)
                        {
                            Members.Add(member);
                        }
                    }
                }
            }
        }

        /// <inheritdoc cref="UniquenessWriteException(Exception)"/>
        public UniquenessWriteCoreException(Exception ex)
            : base(ex)
        {
        }

        /// <inheritdoc cref="UniquenessWriteException(UniquenessWriteException)"/>
        public UniquenessWriteCoreException(UniquenessWriteException exception)
            : base(exception)
        {
            TableName = exception.TableName;
            IndexName = exception.IndexName;
            Value = exception.Value;
        }
    }
}
