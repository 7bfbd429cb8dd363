#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
    /// <summary>
    /// Объект связи с владельцем свойства-сетки.
    /// </summary>
    public partial interface ITablePropertyDefinitionColumn : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource
    {
        /// <summary>
        /// Данные данного объекта (для чтения).
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.ITablePropertyDefinitionColumnData Data { get; }
        /// <summary>
        /// <para>Получает значение свойства "
        /// Определение свойства
        /// ".</para>
        /// <para>Ссылка на определение свойства типа "
        /// СЕТКА
        /// ", владельца данного свойства-сетки.</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinition TablePropertyDefinition { get; }
        /// <summary>
        /// <para>Получает или устанавливает значение свойства "
        /// Гарантировать уникальность
        /// ".</para>
        /// <para>Является ли данная колонка уникальной в отношении группы колонок, у которых данное свойство имеет значение «ИСТИНА». То есть является ли группа колонок, у которых данное свойство имеет значение «ИСТИНА», первичным ключом.</para>
        /// </summary>
        bool IsUniqueInTable { get; set; }
        void SetIsUniqueInTableDirectly(bool value);
    }
}
