/*
 * Runs fast migration for one storage. It builds SQL access from the supplied storage name and
 * credentials and refuses databases whose stored version is below 5.0.0. It then ensures the
 * history table exists and finds the catalogue migrations that follow the last applied one. Zip
 * packs in the migration folder whose file names parse as versions are picked between the stored
 * version and the running build. They run in ascending version order, and the stored version is
 * set to each pack's version just before that pack runs.
 */
using Welletec.Polynom.FastMigration.Contracts;
using Welletec.Polynom.Sql;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Welletec.Polynom.FastMigration.Contracts.Exceptions;
using Welletec.Polynom.FastMigration.Contracts.Xml;
using Welletec.Polynom.FastMigration.Model;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.FastMigration
{
    /// <summary>
    /// Быстрая миграция.
    /// </summary>
    internal class MigrationSystem : IMigrationSystem
    {
        private readonly IMigrationService _migrationService;

        private readonly PolynomMigrationInfo _polynomMigrationInfo;

        public MigrationSystem(PolynomMigrationInfo polynomMigrationInfo)
        {
            _polynomMigrationInfo = polynomMigrationInfo;
            IPolynomSql polynomSql = PolynomSqlFactory.CreatePolynomSql(polynomMigrationInfo.StorageName,
                polynomMigrationInfo.UserName, polynomMigrationInfo.Password);
            _migrationService = new MigrationService(polynomSql);
        }

        /// <inheritdoc />
        public void Run()
        {
            var startVersion = _migrationService.GetPolynomVersion();
            // A missing version row gives null, which Version comparison orders before any
            // version, so it also lands here.
            if (startVersion < new Version(5, 0, 0))
            {
                throw new MigrationException("Невозможно применить быструю миграцию для базы с версией меньше, чем 5.0.0");
            }

            CreateMigrationHistoryTableIfItIsNecessary();

            var maxAppliedMigration = _migrationService.GetMigrationHistory().Max();
            var xmlInfo = _migrationService.GetMigrationXmlInfo();

            var polynomVersion = new Version(Environment.BuildVersion);
            var orderedMigrationsNames = xmlInfo.MajorMigrations
                .Where(v => Version.Parse(v.Version) <= polynomVersion)
                .SelectMany(item => item.MinorMigrations.Select(x => x.Name)).OrderBy(x => x).ToList();
            // IndexOf gives -1 when the history is empty or its maximum is not a catalogue name,
            // so Skip(0) keeps every name. With names a, b, c and maximum b, index 1 leaves only
            // c.
            int index = orderedMigrationsNames.IndexOf(maxAppliedMigration);
            List<string> migrationNames = orderedMigrationsNames.Skip(index + 1).ToList();
            // With no history, the pack matching the stored version is excluded; with history, it
            // is kept and receives the remaining names. For example, with stored version 5.1,
            // build 5.2 and packs 5.0, 5.1 and 5.2, a non-empty history selects 5.1 and 5.2, while
            // an empty history selects only 5.2.
            var localMigration = GetMajorMigrationsPaths()
                .Where(majorMigrationPack => maxAppliedMigration == null ? majorMigrationPack.Version > startVersion :
                        majorMigrationPack.Version >= startVersion)
                .Where(pack => pack.Version <= polynomVersion)
                .OrderBy(majorMigrationPack => majorMigrationPack.Version);
            foreach (var majorMigrationPack in localMigration)
            {
                var transferredVersion = majorMigrationPack.Version;
                // The stored version is raised before the pack runs, so a pack that throws leaves
                // the database marked with that pack's version.
                _migrationService.SetPolynomVersion(transferredVersion);
                majorMigrationPack.Run(_polynomMigrationInfo, migrationNames);
            }
        }

        /// <inheritdoc />
        public bool HasUnappliedMigrations => _migrationService.HasUnappliedMigrations;

        private void CreateMigrationHistoryTableIfItIsNecessary()
        {
            _migrationService.EnsureMigrationHistoryTable();
        }

        private IList<MajorMigrationPack> GetMajorMigrationsPaths()
        {
            List<MajorMigrationPack> migrationPaches = new();

            var migrationPatchesFiles = Directory.GetFiles(Environment.MigrationPath);

            // Only the top folder is scanned, and the extension match is case-sensitive. A file
            // such as 5.2.0.zip becomes version 5.2.0, while file names that do not parse as a
            // version are skipped.
            foreach (var file in migrationPatchesFiles.Where(file => Path.GetExtension(file) == ".zip"))
            {
                if (Version.TryParse(Path.GetFileNameWithoutExtension(file), out var versionName))
                {
                    MajorMigrationPack majorMigrationPack = new(file, versionName, _migrationService);
                    migrationPaches.Add(majorMigrationPack);
                }
            }

            return migrationPaches;
        }
    }
}
