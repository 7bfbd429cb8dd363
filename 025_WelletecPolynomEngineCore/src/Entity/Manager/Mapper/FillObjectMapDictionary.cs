/*
 * Caches one FillObjectMap per class. A map is built on first request by sorting the class's
 * members into attributes and roles, and later calls return the same instance. The lock covers
 * both the lookup and the build. Concurrent callers for one class therefore get a single map, and
 * Add never meets a duplicate key.
 */
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper
{
    internal class FillObjectMapDictionary
    {
        private readonly StorageBuilder _storageBuilder;
        private readonly Dictionary<IRunTimeClass, FillObjectMap> _items = new Dictionary<IRunTimeClass, FillObjectMap>();

        public FillObjectMapDictionary(StorageBuilder storageBuilder)
        {
            _storageBuilder = storageBuilder;
        }

        public FillObjectMap Get(IRunTimeClass cls)
        {
            lock (_items)
            {
                if (_items.TryGetValue(cls, out var items))
                {
                    return items;
                }

                items = new FillObjectMap(_storageBuilder);
                foreach (var member in cls.AllMembers)
                {
                    if (member is IRunTimeAttribute attribute)
                    {
                        // Attributes that are not persistent, are derived or use delayed fetch are
                        // not read from the row.
                        if (!attribute.IsPersistent || attribute.IsDerived || attribute.IsDelayedFetch)
                        {
                            continue;
                        }

                        items.AddPrimitiveMember(attribute);
                    }
                    else if (member is IRunTimeRole role)
                    {
                        // Multi-valued roles, and roles of transient or derived associations, are
                        // skipped, so only single references stored on the row remain.
                        if (role.IsMultiple || role.Association.IsTransient || role.Association.IsDerived)
                        {
                            continue;
                        }

                        // Any association type other than Association is treated as an
                        // association-class role.
                        if (role.Association.Type == RunTimeAssociationType.Association)
                        {
                            items.AddRoleMember(role);
                        }
                        else
                        {
                            items.AddAssociationClassRoleMember(role);
                        }
                    }
                }

                _items.Add(cls, items);
                return items;
            }
        }
    }
}
