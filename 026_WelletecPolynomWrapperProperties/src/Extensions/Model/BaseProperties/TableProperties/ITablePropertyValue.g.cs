#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
    /// <summary>
    /// Свойство-сетка.
    /// </summary>
    public partial interface ITablePropertyValue : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue, Welletec.Polynom.Common.Values.Table.ITableValue, Welletec.Polynom.Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Common.Extensions.Model.IInNeedToCompleteCreate
    {
        /// <summary>
        /// Данные данного объекта (для чтения).
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.ITablePropertyValueData Data { get; }

        /// <summary>
        /// <para>Получает значение свойства "
        /// Определение свойства
        /// ".</para>
        /// <para>Ссылка на определение свойства типа "
        /// СЕТКА
        /// ".</para>
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinition Definition { get; }
        /// <summary>
        /// <para>Получает значение свойства "
        /// Строки
        /// ".</para>
        /// <para>Строки сетки.</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyRow> Rows { get; }
        /// <summary>
        /// <para>Получает значение свойства "
        /// Значения свойства-сетки
        /// ".</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValueColumn> Columns { get; }
        /// <summary>
        /// <para>Вызывает метод объекта "
        /// Сетка
        /// " для добавления новой строки "
        /// Строка сетки
        /// " в конец перечня объектов "
        /// Строки
        /// ".</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyRow AddRow();
        /// <summary>
        /// <para>Получает значение свойства "
        /// Владелец значения свойства
        /// ".</para>
        /// <para>Ссылка на объект, с которым связано данное свойство, явно заполняемое при редактировании контракта.</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner Owner { get; }
        /// <summary>
        /// <para>Получает значение свойства "
        /// Квалификатор свойства
        /// ".</para>
        /// <para>Критерий, по которому можно определить, какому конкретно свойству принадлежат данные значения.</para>
        /// <para>Для разных типов свойств оно используется по-разному. Например, у свойств типа "Дата как параметр" квалификатором является дата, к которой отнесены введённые значения. У свойств типа "КИН" квалификатором является код вида изменения.</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier Qualifier { get; }
        /// <summary>
        /// Получает объект "
        /// Значение колонки сетки
        /// ", указывающий на определённый объект "
        /// Колонка
        /// " текущего определения свойства, сконструировать отсутствующий объект.
        /// </summary>
        /// <param name="obj">Объект "
        /// Колонка
        /// ".</param>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValueColumnStored GetRoleTablePropertyDefinitionColumn(Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinitionColumn obj);
        /// <summary>
        /// Конструирует по определённому объекту "
        /// Колонка
        /// " объект "
        /// Значение колонки сетки
        /// " текущего определения свойства.
        /// </summary>
        /// <param name="obj">Объект "
        /// Колонка
        /// ".</param>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValueColumnStored EnsureRoleTablePropertyDefinitionColumn(Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinitionColumn obj);
        /// <summary>
        /// Удаляет объект "
        /// Значение колонки сетки
        /// " текущего определения свойства, указывающий на определённый объект "
        /// Колонка
        /// ".
        /// </summary>
        /// <param name="obj">Объект "
        /// Колонка
        /// ".</param>
        bool RemoveRoleTablePropertyDefinitionColumn(Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinitionColumn obj);
        /// <summary>
        /// <para>Вызывает метод объекта "
        /// Сетка
        /// " для перемещения объекта "
        /// Строка сетки
        /// " из одного положения перечня объектов "
        /// Строки
        /// " в другое.</para>
        /// </summary>
        void RowsMove(int oldIndex, int newIndex);
        /// <summary>
        /// <para>Вызывает метод объекта "
        /// Сетка
        /// " для установки факта удаления объекта, связанного с данным объектом.</para>
        /// </summary>
        void OnAssignedPropValueDeleted();
    }
}
