using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Measurements.DataModels;
using Welletec.Measurements.Internals;

namespace Welletec.Measurements
{
    /// <summary>
    /// Модель данных, загруженных в приложение.
    /// </summary>
    internal class DataHolder
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// Метод не создает никакие объекты типов <see cref="IEntity"/> и их наследников.
        /// </summary>
        private DataHolder()
        {
            // Initial capacity only. The default model stays empty.
            Entities = new Dictionary<string, IEntity>(500);
            Natures = new NatureCollection();
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="entities">Список объектов.</param>
        private DataHolder(Dictionary<string, IEntity> entities)
        {
            Entities = entities;

            // В список корневых натур попадают только натуры без владельца.
            Natures = new NatureCollection(entities.Values.OfType<Nature>().Where(item => item.Owner == null));
        }

        /// <summary>
        /// Получает список объектов.
        /// </summary>
        public IReadOnlyDictionary<string, IEntity> Entities { get; }

        /// <summary>
        /// Получает коллекцию корневых натур.
        /// </summary>
        public NatureCollection Natures { get; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DataHolder"/> загрузчиком данных по умолчанию.
        /// </summary>
        public static DataHolder LoadDefault()
        {
            return new DataHolder();
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="DataHolder"/> из текста с объектами измерений.
        /// </summary>
        /// <param name="data">Текст с объектами измерений.</param>
        /// <returns>
        /// <see cref="DataHolder"/>, представляющий модель данных из переданного текста с
        /// объектами измерений.
        /// При возникновении ошибок при предобработке или разборе данных с объектами возвращается
        /// пустой экземпляр класса.
        /// </returns>
        public static DataHolder Parse(string data)
        {
            // Any failure, including a duplicate Id from Dictionary.Add, makes the whole result
            // empty, with no partial model and no error reported.
            try
            {
                var entities = ParseString(data);
                return new DataHolder(entities);
            }
            catch (Exception)
            {
                return new DataHolder();
            }
        }

        /// <summary>
        /// Создает и заполняет объекты из главной натуры.
        /// </summary>
        /// <param name="data">Текст с объектами.</param>
        /// <returns>Список объектов.</returns>
        private static Dictionary<string, IEntity> ParseString(string data)
        {
            var entities = new Dictionary<string, IEntity>();

            if (string.IsNullOrEmpty(data))
            {
                return entities;
            }

            var container = StringParser.Parse(data);

            if (container == null)
            {
                return entities;
            }

            foreach (var item in container.Natures)
            {
                var nature = new Nature(item, null);
                entities.Add(nature.Id, nature);

                // Only the direct child natures and units of each root are registered. Deeper
                // levels are added only if Nature.Natures already returns them flattened.
                foreach (var inNature in nature.Natures)
                {
                    entities.Add(inNature.Id, inNature);
                }
                foreach (var unit in nature.Units)
                {
                    entities.Add(unit.Id, unit);
                }
            }

            return entities;
        }
    }
}
