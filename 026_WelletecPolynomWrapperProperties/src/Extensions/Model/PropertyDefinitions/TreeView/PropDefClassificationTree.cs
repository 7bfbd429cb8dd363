using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.TreeView
{
	/// <summary>
	///     Дерево выбора свойств
	/// </summary>
	[LocationProducer(Id = "FEBB8B9C-E1B0-4206-88CB-90264DD52EB9")]
	public class PropDefClassificationTree : DefinitionsTree
	{
		/// <summary>
		/// Created on first use of Iterator and reused afterwards.
		/// </summary>
		private ITreeIterator _treeIterator;

		/// <summary>
		///     Множество допустимых типов свойств
		/// </summary>
		/// <remarks>
		///     Если значение не указано, то по умолчанию получается список допустимых типов <see cref="IPropertiesModelRegistry" />
		/// </remarks>
		internal ISet<PropertyDefinitionType> AllowedModelPropertyTypes { get; }

		/// <summary>
		///     Конструктор
		/// </summary>
		/// <param name="registry">Регистратор моделей <see cref="IPropertiesModelRegistry" />></param>
		/// <param name="subscriptionsManager">Менеджер подпсиок <see cref="ISubscriptionsManager" /></param>
		/// <param name="options">Опции создаваемого дерева <see cref="PropDefClassificationTreeOptions" /></param>
		/// <param name="allowedModelPropertyTypes">Множество допустимых типов свойств</param>
		/// <remarks>
		///     Если <paramref name="allowedModelPropertyTypes" />  не указано, то получается список допустимых типов через
		///     <see cref="IPropertiesModelRegistry" />
		/// </remarks>
		public PropDefClassificationTree(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager, PropDefClassificationTreeOptions options,
			ISet<PropertyDefinitionType> allowedModelPropertyTypes = null) : base(
			registry, subscriptionsManager, registry.PropertyDefinitionsPackageRegistry.AllPropDefsCatalog,
			registry.CommonModelRegistry.ObjectIdGenerator, "PropDefClassificationTree")
		{
			Options = options;
			// A null or empty set counts as no restriction: every property definition type from
			// the full meta-information is allowed, so an empty set can never hide all types.
			AllowedModelPropertyTypes = (allowedModelPropertyTypes != null) && allowedModelPropertyTypes.Any()
				? allowedModelPropertyTypes
				: registry.CommonModelRegistry.FullMetaInformation.GetAllPropertyDefinitionTypes();
			// Created after Options and AllowedModelPropertyTypes are set, since the filter is
			// given this tree while it is still being built.
			CoreFilter = new PropDefClassificationTreeFilter(registry, this);
		}

		/// <summary>
		///     Итератор
		/// </summary>
		public override ITreeIterator Iterator => _treeIterator ?? (_treeIterator = new PropDefClassificationTreeIterator(this));

		/// <summary>
		///     Создает сборщик объектов
		/// </summary>
		/// <param name="registry">Регистратор моделей <see cref="IPropertiesModelRegistry" />></param>
		/// <returns></returns>
		public static ILocationProducer GetLocationProducer(object registry)
		{
			// Any registry that is not an IPropertiesModelRegistry gives no producer instead of an
			// exception.
			if (!(registry is IPropertiesModelRegistry pmRegistry))
				return null;
			// The producer tree gets no subscriptions manager, no options and the default set of
			// allowed types.
			return new PropDefClassificationTree(pmRegistry, default, PropDefClassificationTreeOptions.None);
		}

		/// <summary>
		///     Подписка узла дерева на дочерние объекты
		/// </summary>
		/// <param name="element">Эелемнет дерева <see cref="TreeElement" /></param>
		/// <param name="innerObject">Внутренний объект</param>
		protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
		{
			base.SubscribeChildren(element, innerObject);
			// Table definitions also get their columns as child nodes, so the tree shows a table's
			// columns under it.
			if (innerObject is ITablePropertyDefinition tablePropertyObject)
				element.SubscribeChildren(tablePropertyObject.Columns);
		}

		/// <summary>
		///     Выдает название объекта для отображения в форме
		/// </summary>
		/// <param name="object">Объект</param>
		/// <returns>Имя объекта для отображения</returns>
		public override string GetDisplayValue(object @object)
		{
			// A column has no name of its own here: it is labelled with the name of the property
			// definition it draws from, and with null when it has no source or the source resolves
			// to no definition.
			if (@object is ITablePropertyDefinitionColumn pdColumn)
			{
				var proertySourceColumn = pdColumn.PropertySource;
				if (proertySourceColumn == null)
					return null;
				var propDefColumn = proertySourceColumn.GetPropertyDefinition();
				if (propDefColumn == null)
					return null;
				return propDefColumn.Name;
			}

			return base.GetDisplayValue(@object);
		}

		/// <summary>
		///     Подписка элемента дерева на отображаемое имя
		/// </summary>
		/// <param name="element">Элемент</param>
		public override void SubscribeDisplayValue(TreeElement element)
		{
			// The label of a column follows renames of its source property definition through a
			// subscription on that definition's Name. Without a source definition nothing extra is
			// subscribed.
			if (element?.NodeObject is ITablePropertyDefinitionColumn colPdRef)
			{
				var colPd = colPdRef.PropertySource?.GetPropertyDefinition();
				if (colPd != null)
					element.SubscribeDisplayValue(new MemberProxy(colPd, nameof(IAbleToHaveChangeableName.Name), SubscriptionMode.Hard));
			}

			// Called for every element, columns included, so the base subscriptions are kept
			// alongside the one added above.
			base.SubscribeDisplayValue(element);
		}

		/// <summary>
		///     Базовый фильтр
		/// </summary>
		public override CoreVirtualTreeFilter CoreFilter { get; }

		/// <summary>
		///     Опции создаваемого дерева
		/// </summary>
		public PropDefClassificationTreeOptions Options { get; }
	}
}
