/*
 * Declares the schema of the update-package table. ID is a Guid primary key. OWNERID, SESSIONID
 * and STORAGEHASH are Guids, CREATETIME is DateTime2, READY is Int32 and BODY is Binary. The
 * static names here also serve the mapper as table, column and parameter names.
 */
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using System.Data;

namespace Welletec.Polynom.Engine.Concurrency.Package;

public class UpdatePackageStorageBuilder : StorageBuilder
{
    public UpdatePackageStorageBuilder(IDriver driver)
        : base(driver)
    {
        ConfigureDatabase();
    }

    #region Names

    /// <summary>
    /// These are static, non-readonly fields that the mapper reads when it builds every command.
    /// </summary>
    public static string MuChangeDataPacket = "MU_CHANGEDATAPACKET";
    public static string MuOwnerId = "OWNERID";
    public static string MuSessionId = "SESSIONID";
    public static string MuStorageHash = "STORAGEHASH";
    public static string MuCreateTime = "CREATETIME";
    public static string MuReady = "READY";
    public static string MuBody = "BODY";

    #endregion

    protected override void CreateSchema()
    {
        CreateChangeDataPacketTable(Schema);
    }

    private void CreateChangeDataPacketTable(ISchema schema)
    {
        var localTable = schema.CreateTable(MuChangeDataPacket);

        var packageId = localTable.CreateColumn("ID");
        packageId.Type = DbType.Guid;
        localTable.CreatePrimaryKey(packageId);

        packageId = localTable.CreateColumn(MuOwnerId);
        packageId.Type = DbType.Guid;
        // Each index receives only the column added to it after it is created. This one gets
        // SESSIONID, the next gets CREATETIME and the last gets READY, so OWNERID, STORAGEHASH and
        // BODY are not indexed.
        IIndex i = localTable.CreateIndex();

        packageId = localTable.CreateColumn(MuSessionId);
        packageId.Type = DbType.Guid;
        i.AddColumn(packageId);

        packageId = localTable.CreateColumn(MuStorageHash);
        packageId.Type = DbType.Guid;
        i = localTable.CreateIndex();

        packageId = localTable.CreateColumn(MuCreateTime);
        packageId.Type = DbType.DateTime2;
        i.AddColumn(packageId);

        i = localTable.CreateIndex();
        packageId = localTable.CreateColumn(MuReady);
        // The mapper always writes and queries READY as 1.
        packageId.Type = DbType.Int32;
        i.AddColumn(packageId);

        packageId = localTable.CreateColumn(MuBody);
        packageId.Type = DbType.Binary;
    }
}
