/*
 * Reports a progress delta, optionally tied to a file id and an exception.
 */
using System;
using System.CodeDom.Compiler;

namespace Welletec.Plm.FileArchiveService.Models.Backup;

public record BackupProgressUpdate(Guid? FileId, Exception? Exception, double Delta);
