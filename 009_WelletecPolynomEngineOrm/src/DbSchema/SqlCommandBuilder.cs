/*
 * Base for SQL fragment builders: it requires a driver and exposes that driver's dialect.
 */
using System;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal abstract class SqlCommandBuilder : ISqlCommandBuilder
    {
        /// <summary>
        /// Holds generated text for subclasses that cache it; those subclasses return it unchanged
        /// on later calls.
        /// </summary>
        protected string Command;

        protected SqlCommandBuilder(IDriver driver)
        {
            Driver = driver ?? throw new ArgumentNullException(nameof(driver));
        }

        public IDriver Driver { get; }

        public IDialect Dialect => Driver.Dialect;

        public abstract string ToCommandText();
    }
}
