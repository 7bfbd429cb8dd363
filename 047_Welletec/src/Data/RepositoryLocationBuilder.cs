using System;

namespace Welletec.Data
{
    /// <summary>
    /// Построитель расположения закрепленных в репозиториях сущностей.
    /// </summary>
    public class RepositoryLocationBuilder
    {
        /// <summary>
        /// Конструктор построителя расположения закрепленных в репозиториях 
        /// сущностей.
        /// </summary>
        public RepositoryLocationBuilder()
        {
            // An empty builder turns into a location equal to RepositoryLocation.Empty.
            this.Provider = string.Empty;
            this.Parameters = string.Empty;
        }

        /// <summary>
        /// Конструктор построителя расположения закрепленных в репозиториях 
        /// сущностей на основе другого расположения репозитория.
        /// </summary>
        /// <param name="source">Инициализирующее расположение.</param>
        public RepositoryLocationBuilder(RepositoryLocation source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            this.Provider = source.Provider;
            this.Parameters = source.Parameters;
        }

        /// <summary>
        /// Провайдер.
        /// </summary>
        public string Provider
        {
            get;
            set;
        }

        /// <summary>
        /// Параметры подключения.
        /// </summary>
        public string Parameters
        {
            get;
            set;
        }

        /// <summary>
        /// Преобразует строку в объект построителя расположения.
        /// </summary>
        /// <param name="location">Строковое представление расположения 
        /// репозитория.</param>
        /// <returns>Объект построителя расположения.</returns>
        public static RepositoryLocationBuilder Parse(string location)
        {
            // Parsing goes through RepositoryLocation, so the builder gets the same normalised
            // provider and parameters, including the added Encrypt entry.
            var lloc = new RepositoryLocation(location);
            return new RepositoryLocationBuilder
            {
                Provider = lloc.Provider,
                Parameters = lloc.Parameters
            };
        }


        /// <summary>
        /// Преобразует строку в объект построителя расположения.
        /// </summary>
        /// <param name="location">Строковое представление расположения 
        /// репозитория.</param>
        /// <param name="result">
        /// Объект построителя расположения.
        /// </param>
        /// <returns>
        /// true, если преобразование выполнено; в противном случае — false.
        /// </returns>
        public static bool TryParse(string location, out RepositoryLocationBuilder result)
        {
            // Any exception from parsing is turned into false with a null result.
            try
            {
                result = RepositoryLocationBuilder.Parse(location);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Преобразует объект построителя расположения в строковое 
        /// представление.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            return this.ToRepositoryLocation().ToString();
        }

        /// <summary>
        /// Преобразует построитель в объект расположения репозитория.
        /// </summary>
        /// <returns>Объект расположения репозитория.</returns>
        public RepositoryLocation ToRepositoryLocation()
        {
            // Building a location runs the RepositoryLocation constructor, so an "mssql" provider
            // gets its Encrypt rule again.
            return new RepositoryLocation(
                this.Provider,
                this.Parameters);
        }
    }
}
