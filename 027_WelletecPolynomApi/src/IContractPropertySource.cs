namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Источник свойства содержимого
    /// </summary>
    public interface IContractPropertySource : ISinglePropertyValueOwner, IPropertyQualifier, IAbsoluteCodeableApiObject, IFormulaTargetQualifier, ISearchConditionTargetQualifier
    {
        /// <summary>
        /// Флаг обязательного свойства
        /// </summary>
        bool IsMandatory { get; set; }

        /// <summary>
        /// Флаг доступности для изменения флага обязательного свойства в компоненте редактирования каталогов классификации
        /// </summary>
        bool IsMandatoryEnabled { get; }

        /// <summary>
        /// Флаг скрытого свойства
        /// </summary>
        bool IsHidden { get; set; }

        /// <summary>
        /// Флаг доступности для изменения флага скрытого свойства в компоненте редактирования каталогов классификации
        /// </summary>
        bool IsHiddenEnabled { get; }

        /// <summary>
        /// Флаг специального свойства
        /// </summary>
        bool IsSpecial { get; set; }

        /// <summary>
        /// Флаг доступности для изменения флага специального свойства в компоненте редактирования каталогов классификации
        /// </summary>
        /// <remarks>
        /// Делает невозможным редактирование свойства для объекта, который связан с другим объектом и содержимое которого определено для и связанного, и связывающего объектов
        /// </remarks>
        bool IsSpecialEnabled { get; }

        /// <summary>
        /// Флаг уникального свойства
        /// </summary>
        bool IsUnique { get; set; }

        /// <summary>
        /// Флаг доступности для изменения флага уникального свойства в компоненте редактирования каталогов классификации
        /// </summary>
        /// <remarks>
        /// Делает невозможным редактирование свойства для объекта, который связан с другим объектом и содержимое которого определено для и связанного, и связывающего объектов
        /// </remarks>
        bool IsUniqueEnabled { get; }

        /// <summary>
        /// Флаг индексированного свойства
        /// </summary>
        bool IsIndexable { get; set; }

        /// <summary>
        /// Флаг доступности для изменения флага индексированного свойства в компоненте редактирования каталогов классификации
        /// </summary>
        /// <remarks>
        /// Делает невозможным редактирование свойства для объекта, который связан с другим объектом и содержимое которого определено для и связанного, и связывающего объектов
        /// </remarks>
        bool IsIndexableEnabled { get; }

        /// <summary>
        /// Флаг динамичности свойства связанного источника свойства понятия
        /// </summary>
        bool IsDynamic { get; set; }

        /// <summary>
        /// Флаг доступности для изменения флага динамичности свойства в компоненте редактирования каталогов классификации
        /// </summary>
        bool IsDynamicEnabled { get; }

        /// <summary>
        /// Признак, указывающий, можно ли использовать свойство в качестве критерия при отображении объектов каркаса модели
        /// </summary>
        bool IsDisplayedForSelection { get; set; }

        /// <summary>
        /// Возможность использовать свойство в качестве критерия при отображении объектов каркаса модели
        /// </summary>
        bool IsDisplayedForSelectionEnabled { get; }

        /// <summary>
        /// Флаг того, что изменение свойства связанного источника свойства понятия является обязательным условием для применения метода Apply
        /// </summary>
        bool IsSetBeforeApplying { get; set; }

        /// <summary>
        /// Флаг доступности для изменения флага изменения свойства связанного источника свойства понятия перед применением в компоненте редактирования каталогов классификации
        /// </summary>
        bool IsSetBeforeApplyingEnabled { get; }

        /// <summary>
        /// Устанавливает признак того, используется ли свойство для идентификации варианта модели 
        /// </summary>
        bool IsUsedInModelFamiliesDefault { get; set; }

        /// <summary>
        /// Устанавливает признак того, можно ли изменить значение параметра IsUsedInModelFamiliesDefault 
        /// </summary>
        bool IsUsedInModelFamiliesDefaultEnabled { get; }

        /// <summary>
        /// Флаг того, что свойства доступны только для чтения (при проектировании интерфейса значение этого флага не имеет значения и игнорируется)
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// Флаг доступности для изменения флага того, что свойства доступны только для чтения
        /// </summary>
        /// <remarks>
        /// Делает невозможным редактирование свойства для объекта, который связан с другим объектом и содержимое которого определено для и связанного, и связывающего объектов
        /// </remarks>
        bool IsReadOnlyEnabled { get; }

        /// <summary>
        /// Флаг, указывающий не является ли свойство приватным (не агрегируемым)
        /// </summary>
        bool IsPublic { get; set; }

        /// <summary>
        /// Флаг доступности для изменения флага, указывающего не является ли свойство приватным (не агрегируемым)
        /// </summary>
        bool IsPublicEnabled { get; }

        /// <summary>
        /// Позиция источника свойства в содержимом (от 1 до 65535)
        /// </summary>
        int Position { get; set; }

        /// <summary>
        /// Флаг, сообщающий устанавливать во всех объектах, содержимое которых агрегирует текущее, свойство, в результате у них не будет ни значения по умолчанию, ни формулы.
        /// </summary>
        /// <remarks>В случае если свойство имеет формулу или значение по умолчанию вычисленное значение прерывается значением "пусто", формула не отвязывается</remarks>
        bool IsDefaultIfEmpty { get; set; }

        /// <summary>
        /// Флаг доступности для изменения флага <see cref="IsDefaultIfEmpty"/> признака установления свойства во всех объектах, содержимое которых агрегирует текущее, в результате у этих объектов это свойство не будет содержать ни значения по умолчанию, ни формулы
        /// </summary>
        /// <remarks>Делает невозможным редактирование свойства для объекта, который связан с другим объектом и содержимое которого определено для и связанного, и связывающего объектов</remarks>
        bool IsDefaultIfEmptyEnabled { get; }

        /// <summary>
        /// Единица измерения значения по умолчанию
        /// </summary>
        IMeasureUnit DefaultMeasureUnit { get; set; }

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        IPropertyValue DefaultPropertyValue { get; set; }

        /// <summary>
        /// Доступно ли изменение свойства <see cref="DefaultMeasureUnit"/> или <see cref="DefaultPropertyValue"/>
        /// </summary>
        bool IsDefaultEnabled { get; }

        /// <summary>
        /// Источник свойства, формула которого применяется
        /// </summary>
        IPropertySource PropertySource { get; }

        /// <summary>
        /// Задайте значение true, если имя свойства источника содержимого не следует переопределять при установке определяющей связи, в противном случае — значение false
        /// </summary>
        bool IsNameManuallySet { get; set; }

        /// <summary>
        /// Все формулы источника свойства
        /// </summary>
        IApiReadOnlyCollection<IFormula> AllFormulas { get; }

        /// <summary>
        /// Коллекция оберток агрегированных свойств
        /// </summary>
        IApiReadOnlyCollection<INestedContractPropertySourceWrapper> NestedContractPropertySourceWrappers { get; }

        /// <summary>
        /// Устанавливает во всех значениях свойства единицу измерения этого свойства как единица измерения по умолчанию
        /// </summary>
        /// <returns>Асинхронная операция установки единицы измерения по умолчанию для всех значений свойства</returns>
        IAsyncOperation SetDefaultMeasureUnitForAllValues();

        /// <summary>
        /// Установить отображаемое имя
        /// </summary>
        /// <param name="newDisplayName">Новое отображаемое имя</param>
        void SetDisplayName(string newDisplayName);

        /// <summary>
        /// Сделать уникальной порцию значений свойства без коммита
        /// </summary>
        /// <returns>Асинхронная операция установки признака уникальности порции значений</returns>
        IAsyncOperation SetIsUniqueAsync();

        /// <summary>
        /// Снять признак уникальности с порции значений свойства без коммита
        /// </summary>
        /// <returns>Асинхронная операция снятия признака уникальности с порции значений</returns>
        IAsyncOperation ResetIsUniqueAsync();

        /// <summary>
        /// Применить формулу к владельцу свойства
        /// </summary>
        /// <param name="propertyOwner">Владелец свойства, для которого вычисляется формула</param>
        /// <param name="formula">Формула, которая будет назначена владельцу свойства, может быть <see langword="null"/></param>
        /// <exception cref="WelletecPolynomException">
        /// <para>Если в параметрах переданы собственные значения свойства, не удаляются собственные значения</para>
        /// <para>Если владелец свойства является целью формулы: <see cref="PropertyIncompatibilityReason.FormulaCycling"/></para>
        /// </exception>
        void SetFormula(IPropertyOwner propertyOwner, IFormula formula);

        /// <summary>
        /// Получить предопределенное отображаемое имя на основе свойств содержимого
        /// </summary>
        /// <returns>Предопределенное отображаемое имя на основе свойств содержимого</returns>
        string GetAutoGeneratedNamePreview();
    }
}
