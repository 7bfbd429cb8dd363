/*
 * Builds named scope parameters for archive objects. No extension reads its receiver's value, so
 * any ScopeParameter serves only as the call target, and the result depends only on the other
 * arguments.
 */
using System;
using System.CodeDom.Compiler;
using Welletec.Plm.Common.Log;
using Welletec.Plm.FileArchiveService.Models;

namespace Welletec.Plm.FileArchiveService.Logging;

public static class ScopeParameterExtension
{
    public static ScopeParameter FileArchive(this ScopeParameter _, Guid uid) => new () {Name = "FileArchive"      , Value = uid};
    public static ScopeParameter Database(   this ScopeParameter _, string databaseName) => new() {Name = "Database", Value = databaseName};
    public static ScopeParameter Upload(     this ScopeParameter _, UploadUid uid) => new () {Name = "Upload"        , Value = uid};
    public static ScopeParameter File(       this ScopeParameter _, Guid uid) => new () { Name = "ArchivedFile", Value = uid};
    public static ScopeParameter View(       this ScopeParameter _, Guid uid) => new () { Name = "ArchivedView", Value = uid};
    /// <summary>
    /// File and View types reuse the Guid helpers, so Object(ObjectType.View, id) becomes an
    /// ArchivedView entry; any other type becomes ArchivedObject with a (type, uid) tuple as its
    /// value.
    /// </summary>
    public static ScopeParameter Object(     this ScopeParameter _, ObjectType type, Guid uid) => type switch
    {
        ObjectType.File =>      _.File(uid),
        ObjectType.View =>      _.View(uid),
        _ => new ScopeParameter {Name = "ArchivedObject", Value = (type, uid)}
    };
    /// <summary>
    /// The name-based variants use the shorter names File, View and Object, which keeps them
    /// distinct from the Guid-based Archived entries in the log.
    /// </summary>
    public static ScopeParameter File(       this ScopeParameter _, string name) => new () { Name = "File", Value = name};
    public static ScopeParameter View(       this ScopeParameter _, string name) => new () { Name = "View", Value = name};
    public static ScopeParameter Object(     this ScopeParameter _, ObjectType type, string name) => type switch
    {
        ObjectType.File =>      _.File(name),
        ObjectType.View =>      _.View(name),
        _ => new ScopeParameter {Name = "Object", Value = (type, name)}
    };
}
