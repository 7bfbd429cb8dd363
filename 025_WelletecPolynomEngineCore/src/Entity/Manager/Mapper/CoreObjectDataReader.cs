/*
 * Exposes a list of core objects as rows of one table for a bulk copy, one row per object. The
 * constructor maps the class's persistent, non-derived attributes and roles to column indexes
 * once. SetData supplies the objects and resets the cursor, and SetDataOrderIndex can then add
 * per-object role positions. It must come after SetData, because SetData's Reset clears that map.
 * Each Read advances the cursor and FillRecord writes the object's values into CurrentRecord. Once
 * the list is exhausted, Read closes the reader, which drops the data and the order map.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper;

internal class CoreObjectDataReader : BulkCopyReader
{
    private readonly CoreObjectStorageBuilder _storageBuilder;

    /// <summary>
    /// Maps each object to its role positions. It is null until SetDataOrderIndex runs, and every
    /// Reset sets it back to null.
    /// </summary>
    private ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>> _orderIndexData;

    /// <summary>
    /// Cursor into Data. It starts at -1 and is incremented before use, so the first Read fills the
    /// row for Data[0].
    /// </summary>
    protected int IndexByObject = -1;

    protected List<PrimitiveAttributeInfo> PrimitiveAttributeInfoMap = new();
    protected List<RoleInfo>               RoleInfoMap               = new();

    public CoreObjectDataReader(CoreObjectStorageBuilder storageBuilder, IRunTimeClass cls,
        ITable table) : base(table)
    {
        _storageBuilder = storageBuilder;
        Class = cls;
        BuildMapPersistentMembers(cls, table);
    }

    protected IRunTimeClass Class { get; }
    protected List<ICoreObject> Data { get; private set; }

    public override int Count => Data.Count;

    private void BuildMapPersistentMembers(IRunTimeClass cls, ITable table)
    {
        // Attributes whose column is missing from the table are skipped. Roles are kept only when
        // both the class-id and the object-id columns exist.
        foreach (var member in cls.AllMembers)
            if (!member.IsDerived && member.IsPersistent)
                switch (member)
                {
                    case IRunTimeAttribute attribute:
                        var indexColumn = table.Columns.IndexOf(attribute.PersistentName);
                        if (indexColumn == -1)
                            break;

                        var newPrimitiveAttributeInfo = new PrimitiveAttributeInfo
                        {
                            ColumnIndex = indexColumn,
                            MemberName  = attribute.Name
                        };
                        PrimitiveAttributeInfoMap.Add(newPrimitiveAttributeInfo);

                        break;
                    case IRunTimeRole roleInfo:
                        var persistentName = _storageBuilder.DerivedNames.AssociationColumnNameCid(roleInfo);
                        var indexColumnCid = Table.Columns.IndexOf(persistentName);
                        persistentName = _storageBuilder.DerivedNames.AssociationColumnNameOid(roleInfo);
                        var indexColumnOid = Table.Columns.IndexOf(persistentName);

                        if (indexColumnCid != -1 && indexColumnOid != -1)
                        {
                            var newRoleInfo = new RoleInfo
                            {
                                ColumnCidIndex = indexColumnCid,
                                ColumnOidIndex = indexColumnOid,
                                TypeInfo       = roleInfo
                            };
                            RoleInfoMap.Add(newRoleInfo);
                        }

                        break;
                }
    }

    protected virtual void Reset()
    {
        IndexByObject = -1;
        Data          = null;
        _orderIndexData = null;
    }

    public override void SetData(object data)
    {
        Reset();
        Data           = (List<ICoreObject>)data;
        IsClosed       = false;
    }

    public void SetDataOrderIndex(object data)
    {
        _orderIndexData = (ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>>)data;
    }

    protected bool FillRecord(ICoreObject obj)
    {
        var isTemporal = false;

        // With no order map, or no entry for this object, an empty temporary dictionary is used,
        // so every position lookup below yields 0.
        if (_orderIndexData == null || !_orderIndexData.TryGetValue(obj, out var collectionOrderIndex))
        {
            collectionOrderIndex = new ManagedDictionary<IRunTimeRole, int>(0, true);
            isTemporal = true;
        }

        // Columns 0 and 1 are fixed for the object id and the permanence flag, and the mapped
        // member columns sit around them.
        CurrentRecord[0] = obj.ObjectId;
        CurrentRecord[1] = obj.IsPermanent;

        foreach (var attrinfo in PrimitiveAttributeInfoMap)
            CurrentRecord[attrinfo.ColumnIndex] = obj.GetValue(attrinfo.MemberName);

        foreach (var roleInfo in RoleInfoMap)
        {
            var value = (ICoreObject)obj.GetValue(roleInfo.TypeInfo);

            // A null or transient target writes the parts of CoreObjectIdentifier.Empty, so no
            // reference to an unsaved object is stored.
            var oid = CoreObjectIdentifier.Empty;
            if (value is { IsTransient: false })
                oid = value.Identifier;

            CurrentRecord[roleInfo.ColumnOidIndex] = oid.ObjectId;
            CurrentRecord[roleInfo.ColumnCidIndex] = oid.TypeId;

            // With an association class, the position goes into the source end's index column.
            // Without one, it is written only for a single-valued role whose opposite end is
            // ordered. A role missing from the map leaves index at 0.
            if (roleInfo.TypeInfo.AssociationClassInfo != null)
            {
                if (roleInfo.TypeInfo.AssociationClassInfo.SourceEnd.IsOrdered)
                {
                    collectionOrderIndex.TryGetValue(roleInfo.TypeInfo, out var index);
                    var columnIndex = Table.Columns.IndexOf(roleInfo.TypeInfo.AssociationClassInfo.SourceEnd.IndexColumnName());
                    CurrentRecord[columnIndex] = index;
                }
            }
            else
            {
                if (!roleInfo.TypeInfo.IsMultiple && roleInfo.TypeInfo.AssociationEnd.OtherEnd.IsOrdered)
                {
                    collectionOrderIndex.TryGetValue(roleInfo.TypeInfo, out var index);
                    var columnIndex = Table.Columns.IndexOf(roleInfo.TypeInfo.AssociationEnd.OtherEnd.IndexColumnName());
                    CurrentRecord[columnIndex] = index;
                }
            }
        }

        // Only the temporary dictionary is disposed here. A dictionary taken from the caller's
        // order map is left for the caller.
        if (isTemporal)
        {
            collectionOrderIndex?.Dispose();
        }
        
        return true;
    }

    private bool NextDataByObject()
    {
        IndexByObject++;

        // Returns false once the cursor passes the last object, or when no data was set.
        if (Data != null && IndexByObject < Data.Count)
        {
            var obj = Data[IndexByObject];
            if (!FillRecord(obj)) 
                return false;
        }
        else
            return false;

        return true;
    }

    /// <summary>
    /// Exceptions are logged and rethrown. A false result also closes the reader, so after the last
    /// row Data and the order map are cleared.
    /// </summary>
    public override bool Read()
    {
        try
        {
            if (NextDataByObject())
                return true;
        }
        catch (Exception e)
        {
            Logger.Current.Error(e);
            throw;
        }

        Close();
        return false;
    }

    public override void Close()
    {
        IsClosed = true;
        Reset();
    }

    /// <summary>
    /// Unlike Close, this clears the data without setting IsClosed.
    /// </summary>
    public override void Dispose()
    {
        Reset();
        Data = null;
    }
}
