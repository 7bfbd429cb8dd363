/*
 * Entry points that build a SequencesManager or a SequencesStorageBuilder for a given driver, and
 * create or drop the sequence storage through that builder.
 */
using System;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Sequences
{
    public static class SequencesFactory
    {
        public static ISequencesManager Create(IDriver driver)
        {
            try
            {
                return new SequencesManager(driver);
            }
            catch (Exception e)
            {
                // Construction failures are logged, then rethrown with their original stack trace.
                Logger.Current.Error(e);
                throw;
            }
        }

        public static StorageBuilder CreateStorageBuilder(IDriver driver)
        {
            return new SequencesStorageBuilder(driver);
        }

        /// <summary>
        /// Each call builds a fresh builder; nothing is kept between CreateStorage and DropStorage.
        /// </summary>
        public static void CreateStorage(IDriver driver)
        {
            var builder = CreateStorageBuilder(driver);
            builder.Create();
        }

        public static void DropStorage(IDriver driver)
        {
            var builder = CreateStorageBuilder(driver);
            builder.Drop();
        }
    }
}
