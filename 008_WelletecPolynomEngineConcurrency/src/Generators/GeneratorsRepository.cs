/*
 * Sets up the generators repository: a storage builder for the generators table over the driver,
 * then a mapper over that builder. The builder is created first because the mapper's constructor
 * already opens a transaction through it.
 */
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;

namespace Welletec.Polynom.Engine.Concurrency.Generators
{
    public class GeneratorsRepository :Repository
    {
        public GeneratorsRepository(IDriver driver)
        {
            StorageBuilder = new GeneratorsStorageBuilder(driver);
            Mapper = new GeneratorsMapper(StorageBuilder);
        }

    }
}
