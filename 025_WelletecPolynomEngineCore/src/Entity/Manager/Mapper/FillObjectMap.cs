/*
 * Lists, for one class, the members that are filled directly from a row. These are plain
 * attributes, and single-valued roles split into plain associations and association-class roles.
 * Each role is stored with the class-id and object-id column names that the storage builder
 * derives from its persistent name. FillObjectMapDictionary builds and caches one map per class,
 * and the getters hand out the live collections.
 */
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper
{
    /// <summary>
    /// Column names for one stored reference. The constructor takes the class-id column first, then
    /// the object-id column.
    /// </summary>
    internal readonly struct RoleColumnName
    {
        public string ClassId { get; }
        public string ObjectId { get; }

        public RoleColumnName(string classId, string objectId)
        {
            ClassId = classId;
            ObjectId = objectId;
        }
    }


    internal class FillObjectMap
    {
        private readonly StorageBuilder _storageBuilder;
        private readonly List<IRunTimeAttribute> _primitiveMemberItems = new List<IRunTimeAttribute>();
        private readonly Dictionary<IRunTimeRole, RoleColumnName> _roleMemberItems = new Dictionary<IRunTimeRole, RoleColumnName>();
        /// <summary>
        /// A capacity of 2 only presizes the dictionary; more roles still fit.
        /// </summary>
        private readonly Dictionary<IRunTimeRole, RoleColumnName> _associationClassRoleMemberItems = new Dictionary<IRunTimeRole, RoleColumnName>(2);

        public FillObjectMap(StorageBuilder storageBuilder)
        {
            _storageBuilder = storageBuilder;
        }

        public void AddPrimitiveMember(IRunTimeAttribute member)
        {
            _primitiveMemberItems.Add(member);
        }

        public void AddRoleMember(IRunTimeRole role)
        {
            var columnNameOid = _storageBuilder.AssociationColumnNameOid(role.PersistentName);
            var columnNameCid = _storageBuilder.AssociationColumnNameCid(role.PersistentName);
            // The names are passed as (cid, oid) to match the constructor order, although they are
            // computed oid first. Dictionary.Add throws ArgumentException if the same role is
            // registered twice.
            _roleMemberItems.Add(role, new RoleColumnName(columnNameCid, columnNameOid));
        }

        public void AddAssociationClassRoleMember(IRunTimeRole role)
        {
            var columnNameOid = _storageBuilder.AssociationColumnNameOid(role.PersistentName);
            var columnNameCid = _storageBuilder.AssociationColumnNameCid(role.PersistentName);
            // Same naming as AddRoleMember, but kept in a separate dictionary so association-class
            // roles can be handled apart from plain ones.
            _associationClassRoleMemberItems.Add(role, new RoleColumnName(columnNameCid, columnNameOid));
        }

        /// <summary>
        /// Returns the internal list, not a copy, so changes by a caller alter the map cached for
        /// that class.
        /// </summary>
        public List<IRunTimeAttribute> GetPrimitiveMembers()
        {
            return _primitiveMemberItems;
        }

        public Dictionary<IRunTimeRole, RoleColumnName> GetRoleMembers()
        {
            return _roleMemberItems;
        }

        public Dictionary<IRunTimeRole, RoleColumnName> GetAssociationClassRoleMembers()
        {
            return _associationClassRoleMemberItems;
        }
    }
}
