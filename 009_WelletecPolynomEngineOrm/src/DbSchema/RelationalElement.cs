/*
 * Base for named schema objects such as keys and indexes. It holds the name, derives the dialect
 * from the driver each subclass supplies, and declares the SQL text methods every element must
 * produce.
 */
using System;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal abstract class RelationalElement : IRelationalElement
    {
        private string _name;

        protected RelationalElement(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            _name = name;
            IsSystem = false;
        }
        
        public IDialect Dialect => Driver.Dialect;

        /// <summary>
        /// Quotes the name through the dialect on each call, whereas ToString returns the bare
        /// name.
        /// </summary>
        public virtual string FormatName => Dialect.Quote(Name);

        public virtual string Name
        {
            get => _name;
            // The constructor rejects null and empty names; later assignments are checked for
            // null.
            set => _name = value ?? throw new ArgumentNullException(nameof(value));
        }

        public virtual string FullName => FormatName;

        public bool IsSystem { get; set; }

        public abstract IDriver Driver { get; }

        public override string ToString()
        {
            return Name;
        }

        public abstract string ToCommandText();
        
        public abstract string ToAlterText();

        public abstract string ToCreateText();

        public abstract string ToDropText();
    }
}
