/*
 * Base for readers that turn rows from an IDataReader into data objects of one target class. It
 * holds the repository, class, load type and association end. Read adds each built object into a
 * dictionary supplied by the caller.
 */
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Data;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper
{
    internal abstract class DataObjectReader
    {
        public CoreObjectRepository Repository { get; }
        public IRunTimeClass TargetClass { get; }
        public DataObjectLoadType LoadType { get; }
        public IRunTimeAssociationEnd AssociationEnd { get; }
        /// <summary>
        /// Mapper and Driver are read through Repository on every access rather than stored, so
        /// they always match what the repository currently returns.
        /// </summary>
        public CoreObjectMapper Mapper => Repository.Mapper;
        public IDriver Driver => Mapper.Driver;

        protected DataObjectReader(CoreObjectRepository repository, IRunTimeClass targetClass, DataObjectLoadType loadType, IRunTimeAssociationEnd associationEnd)
        {
            Repository = repository;
            TargetClass = targetClass;
            LoadType = loadType;
            AssociationEnd = associationEnd;
        }

        /// <summary>
        /// Implementations advance the reader to its end. They write into the shared dictionary by
        /// identifier, so several readers can fill one dictionary.
        /// </summary>
        public abstract void Read(IDataReader reader, IDictionary<CoreObjectIdentifier, DataObject> dataObjects);
    }
}
