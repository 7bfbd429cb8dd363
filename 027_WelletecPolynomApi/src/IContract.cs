using System.ComponentModel;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Содержимое
    /// </summary>
    public interface IContract : IAbsoluteCodeableApiObject, ICodeableApiObject
    {
        /// <summary>
        /// Источники всех свойств содержимого, массив всех источников свойств понятия и его суперпонятий
        /// </summary>
        IApiReadOnlyCollection<IPropertySource> AllPropertySources { get; }

        /// <summary>
        /// Свойства содержимого
        /// </summary>
        IApiReadOnlyCollection<IContractPropertySource> ContractPropertySources { get; }

        /// <summary>
        /// Может ли содержимое создать источник для указанного определения свойства
        /// </summary>
        /// <param name="definition">Определение свойства</param>
        /// <returns>Флаг, указывающий, может ли содержимое создать источник для указанного определения свойства</returns>
        bool CanCreatePropertySource(IPropertyDefinition definition);

        /// <summary>
        /// Может ли содержимое создать источник свойства для указанного конца связи
        /// </summary>
        /// <param name="linkDefinitionEnd">Конец связи</param>
        /// <param name="linkedConceptPropertySource">Связанный источник свойства понятия</param>
        /// <returns>Флаг, указывающий, может ли содержимое создать источник свойства для указанного конца связи</returns>
        bool CanCreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource);

        /// <summary>
        /// Может ли содержимое создать источник для указанных определения свойства и конца связи
        /// </summary>
        /// <param name="definition">Определение свойства</param>
        /// <param name="linkDefinitionEnd">Конец связи</param>
        /// <returns>Флаг, указывающий, может ли содержимое создать источник для указанного определения свойства и конца связи</returns>
        bool CanCreatePropertySource(IPropertyDefinition definition, ILinkDefinitionEnd linkDefinitionEnd);

        /// <summary>
        /// Создать источник свойства с указанным определением
        /// </summary>
        /// <param name="definition">Определение свойства</param>
        /// <param name="id">Идентификатор источника свойства</param>
        /// <param name="storageType">Тип размещения на сервере</param>
        /// <returns>Созданный источник свойства</returns>
        /// <exception cref="WelletecPolynomException">
        /// При указании типа размещения <see cref="ObjectStorageType.Transient"/>, когда текущий объект существует в базе:
        /// <para>- передан идентификатор с типом версии, отличным от <see cref="ObjectVersion.Temp2"/>;</para>
        /// <para>- тип версии идентификатора не <see cref="ObjectVersion.Temp2"/> и установлен флаг <see langword="ReadOnly"/>.</para>
        /// </exception>
        IPropertySource CreatePropertySource(IPropertyDefinition definition, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);

        /// <summary>
        /// Создать источник свойства с указанными определением и концом связи
        /// </summary>
        /// <param name="definition">Определение свойства</param>
        /// <param name="linkDefinitionEnd">Конец связи</param>
        /// <param name="id">Идентификатор источника свойства</param>
        /// <param name="storageType">Тип размещения на сервере</param>
        /// <returns>Созданный источник свойства</returns>
        /// <exception cref="WelletecPolynomException">
        /// При указании типа размещения <see cref="ObjectStorageType.Transient"/>, когда текущий объект существует в базе:
        /// <para>- передан идентификатор с типом версии, отличным от <see cref="ObjectVersion.Temp2"/>;</para>
        /// <para>- тип версии идентификатора не <see cref="ObjectVersion.Temp2"/> и установлен флаг <see langword="ReadOnly"/>.</para>
        /// </exception>
        IPropertySource CreatePropertySource(IPropertyDefinition definition, ILinkDefinitionEnd linkDefinitionEnd, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);

        /// <summary>
        /// Создать источник свойства с указанным концом связи и связанным источником свойства понятия
        /// </summary>
        /// <param name="linkDefinitionEnd">Конец связи</param>
        /// <param name="linkedConceptPropertySource">Связанный источник свойства понятия</param>
        /// <param name="id">Идентификатор источника свойства</param>
        /// <param name="storageType">Тип размещения на сервере</param>
        /// <returns>Созданный источник свойства</returns>
        /// <exception cref="WelletecPolynomException">
        /// <para>Если содержимое <see cref="PropertyIncompatibilityReason.SourceCreation">не может создать источник свойства</see></para>
        /// <para>При указании типа размещения <see cref="ObjectStorageType.Transient"/>, когда текущий объект существует в базе:</para>
        /// <para>- передан идентификатор с типом версии, отличным от <see cref="ObjectVersion.Temp2"/>;</para>
        /// <para>- тип версии идентификатора не <see cref="ObjectVersion.Temp2"/> и установлен флаг <see langword="ReadOnly"/></para>
        /// </exception>
        IPropertySource CreatePropertySource(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);

        /// <summary>
        /// Удалить источник свойства
        /// </summary>
        /// <param name="propertySource">Источник свойства</param>
        /// <returns>Флаг, указывающий, удален ли источник свойства</returns>
        bool DeletePropertySource(IPropertySource propertySource);

        /// <summary>
        /// Получить источник свойства для указанного короткого имени свойства
        /// </summary>
        /// <param name="propDefCode">Составное имя свойства, которое является тегом открывающей скобкой, после которой могут идти через "точку": код определения свойства, источники связанных свойств, код определения свойства, источники связанных свойств и т.д., заканчивая тегом закрывающей скобкой:
        /// <para>&lt;Свойство&gt;, &lt;Источник связанного свойства&gt;, &lt;Свойство&gt;, &lt;Источник связанного свойства&gt; и т.д. </para>
        /// <para>Тег для кода источника связанного свойства всегда следует за тегом кода определения свойства через "точку":</para> <para>&lt;Код определения свойства&gt;.&lt;Код источника связанного свойства&gt;</para>
        /// <para>Код определения свойства или код источника связанного свойства может содержать пробелы, "!", "#", "$", "&amp;", "'", "(", ")", "*", "+", ",", "-", ".", ":", ";", "=", "?", "@", "[", "]", "^", "`", "{", "}", "~" и "\".</para>
        /// <para>В этих случаях данный код должен быть заключен в двойные кавычки ("), например, элемент1."код увлажнения1"."код типа20!!!%(*,4),7'атмосферостойкость(оценка)".длина</para>
        /// </param>
        /// <returns>Источник свойства или <see langword="null"/>, если такого источника нет</returns>
        IPropertySource GetPropertySource(string propDefCode);

        /// <summary>
        /// Получить реализацию содержимого для указанного владельца свойства текущего содержимого
        /// </summary>
        /// <param name="propertyOwner">Владелец свойства, чья реализация текущего содержимого надо получить</param>
        /// <returns>Реализация содержимого для указанного владельца свойства</returns>
        IContractRealization GetContractRealization(IPropertyOwner propertyOwner);

        /// <summary>
        /// Получить источник свойства понятия (включая родительские), который соответствует указанному источнику свойства
        /// </summary>
        /// <param name="propertySource">Источник свойства, для которого требуется получить соответствующий источник свойства понятия</param>
        /// <returns>Источник свойства понятия, который соответствует указанному источнику свойства, или <see langword="null"/>, если такого источника свойства нет</returns>
        IContractPropertySource GetContractPropertySource(IPropertySource propertySource);
    }
}
