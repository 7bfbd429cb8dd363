namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Колонка таблицы в определении свойств.
    /// </summary>
    public class TablePropertyDefinitionColumn: ContractProperty
    {
        /// <summary>
        /// Признак того, что значение должно быть уникально в пределах таблицы.
        /// </summary>
        public bool IsUniqueInTable { get; set; }
    }
}
