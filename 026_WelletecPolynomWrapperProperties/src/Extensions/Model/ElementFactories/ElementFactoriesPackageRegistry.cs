/*
 * Creates and looks up element factories and the objects that hang off them: element factory
 * tables, their rows, 2D and 3D viewpoint factory tables and their rows, and template viewpoint
 * table definitions. Each Create method follows the same path: it takes a new id, builds a
 * parameter dictionary whose keys name the data properties, asks the core object manager for a
 * persistent data object, and then wraps that data in a model object through ModelObjectsFactory.
 * Parents are linked by passing their Data, not the wrapper. The lookups by absolute code first
 * search the objects the object manager has already created and only then run a store query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

    public class ElementFactoriesPackageRegistry :
        ModelRegistry,
        IElementFactoriesPackageRegistry
    {
        /// <summary>
        /// Name of the string attribute that holds an element factory's code; ElementFactory reads
        /// and writes its Code through an attribute with this name.
        /// </summary>
        public const string ElementFactoryCodeAttribute = "ElementFactory.Code";

        public ElementFactoriesPackageRegistry(IElementFactoriesPackageFactory modelObjectsFactory, ICoreObjectManager objectManager)
            : base(modelObjectsFactory, objectManager)
        {
            // Kept as the narrower factory type so the Create methods can call the
            // element-factory-specific constructors; the base class receives the same instance.
            this.ModelObjectsFactory = modelObjectsFactory;
        }

        public IElementFactoriesPackageFactory ModelObjectsFactory { get; }

        public void Init(IPropertiesModelRegistry registry)
        {
        }

        public IElementFactory CreateElementFactory(IGroup group)
        {
            Guid id = CombGuidHelper.NewGuid();
            // The keys must match the data class's property names, and Group takes the group's
            // data object rather than its wrapper.
            var pars = new Dictionary<string, object>
            {
                ["Id"] = id,
                ["Group"] = group.Data
            };
            // Persistent storage type, as in every Create method of this class.
            ElementFactoryData data = _objectManager.Create<ElementFactoryData>(CoreObjectStorageType.Persistent, pars);

            IElementFactory p = this.ModelObjectsFactory.CreateElementFactory(data);
            return p;
        }

        public IElementFactoryTable CreateElementFactoryTable(IElementFactory elementFactory, string prefix)
        {
            Guid id = CombGuidHelper.NewGuid();
            var pars = new Dictionary<string, object>
            {
                ["Id"] = id,
                ["Prefix"] = prefix,
                ["ElementFactory"] = elementFactory.Data
            };
            ElementFactoryTableData data = _objectManager.Create<ElementFactoryTableData>(CoreObjectStorageType.Persistent, pars);

            IElementFactoryTable p = this.ModelObjectsFactory.CreateElementFactoryTable(data);
            // The new table is told about its factory's code right away, so it is set up from the
            // current code; ElementFactory.UpdateAbsoluteCode makes the same call on existing
            // tables when the code later changes.
            p.OnElementFactoryCodeChanged();

            return p;
        }

        public IViewpointTableDefinition CreateTemplateViewpointTableDefinition(IElementFactory elementFactory, Guid? id = null)
        {
            // A caller-supplied id is kept as given; only a null id gets a freshly generated one.
            id = id ?? CombGuidHelper.NewGuid();
            var pars = new Dictionary<string, object>
            {
                ["Id"] = id.Value,
                ["ElementFactory"] = elementFactory.Data
            };
            ViewpointTableDefinitionData data = _objectManager.Create<ViewpointTableDefinitionData>(CoreObjectStorageType.Persistent, pars);

            IViewpointTableDefinition p = this.ModelObjectsFactory.CreateViewpointTableDefinition(data);
            return p;
        }

        public IElementFactoryTableRow CreateElementFactoryTableRow(IElementFactoryTable elementFactoryTable)
        {
            Guid id = CombGuidHelper.NewGuid();
            var pars = new Dictionary<string, object>
            {
                ["Id"] = id,
                ["ElementFactoryTable"] = elementFactoryTable.Data
            };
            ElementFactoryTableRowData data = _objectManager.Create<ElementFactoryTableRowData>(CoreObjectStorageType.Persistent, pars);

            IElementFactoryTableRow p = this.ModelObjectsFactory.CreateElementFactoryTableRow(data);
            return p;
        }

        public IViewpointFactoryTable CreateViewpoint2dFactoryTable(IElementFactoryTableRow elementFactoryTableRow)
        {
            Guid id = CombGuidHelper.NewGuid();
            var pars = new Dictionary<string, object>
            {
                ["Id"] = id,
                ["ElementFactoryTableRow"] = elementFactoryTableRow.Data
            };
            Viewpoint2dFactoryTableData data = _objectManager.Create<Viewpoint2dFactoryTableData>(CoreObjectStorageType.Persistent, pars);

            IViewpointFactoryTable p = this.ModelObjectsFactory.CreateViewpoint2dFactoryTable(data);
            return p;
        }

        public IViewpointFactoryTable CreateViewpoint3dFactoryTable(IElementFactoryTableRow elementFactoryTableRow)
        {
            Guid id = CombGuidHelper.NewGuid();
            var pars = new Dictionary<string, object>
            {
                ["Id"] = id,
                ["ElementFactoryTableRow"] = elementFactoryTableRow.Data
            };
            Viewpoint3dFactoryTableData data = _objectManager.Create<Viewpoint3dFactoryTableData>(CoreObjectStorageType.Persistent, pars);

            IViewpointFactoryTable p = this.ModelObjectsFactory.CreateViewpoint3dFactoryTable(data);
            return p;
        }


        public IViewpointFactoryTableRow CreateViewpointFactoryTableRow(IViewpointFactoryTable viewpointFactoryTable)
        {
            Guid id = CombGuidHelper.NewGuid();
            var pars = new Dictionary<string, object>
            {
                ["Id"] = id,
                ["ViewpointFactoryTable"] = viewpointFactoryTable.Data
            };
            ViewpointFactoryTableRowData data = _objectManager.Create<ViewpointFactoryTableRowData>(CoreObjectStorageType.Persistent, pars);

            IViewpointFactoryTableRow p = this.ModelObjectsFactory.CreateViewpointFactoryTableRow(data);
            // The row's Code starts as the string form of its own id, so a new row has a code
            // without the caller choosing one.
            p.Code = id.ToString();
            return p;
        }

        public IElementFactory GetElementFactory(Guid id)
        {
            // The search is limited to the implementors of the element factory data interface; the
            // as cast yields null when nothing matching is found or the result is not an
            // IElementFactory.
            return GetAbleToHaveIdObject(id, IElementFactoryDataProxy.RunTimeInterface().Implementors) as IElementFactory;
        }

        public IElementFactory GetElementFactory(IElementFactoryData data)
        {
            // Wraps the given data directly, with no lookup; every call builds a new wrapper.
            IElementFactory elementFactory = ModelObjectsFactory.CreateElementFactory(data);
            return elementFactory;
        }

        public IElementFactory GetElementFactoryByAbsoluteCode(string absoluteCode)
        {
            // Null or empty codes return null at once, with no search.
            if (string.IsNullOrEmpty(absoluteCode))
            {
                return null;
            }

            // Objects the object manager has already created are checked first; if any match, the
            // first one is wrapped and no store query runs.
            IReadOnlyCollection<ElementFactoryData> objs = _objectManager.GetCreatedObjects(
                (ElementFactoryData t) =>
                    {
                        return t.AbsoluteCode == absoluteCode;
                    });
            if (objs.Any())
            {
                return ModelObjectsFactory.CreateElementFactory(objs.First());
            }

            // Otherwise a store query with Equal on AbsoluteCode runs, and the results are
            // filtered again in memory with C# string equality; when nothing matches,
            // FirstOrDefault passes null data to the factory.
            IEnumerable<ElementFactoryData> ts = _objectManager.Select(typeof(ElementFactoryData)).
                Where(typeof(ElementFactoryData), nameof(ElementFactoryData.AbsoluteCode), Engine.Common.Search.ComparisonMethod.Equal,
                    absoluteCode).Execute<ElementFactoryData>();
            return this.ModelObjectsFactory.CreateElementFactory(ts.FirstOrDefault(
                t =>
                    {
                        return t.AbsoluteCode == absoluteCode;
                    }));
        }

        public IElementFactoryTableRow GetElementFactoryTableRowByAbsoluteCode(string absoluteCode)
        {
            if (string.IsNullOrEmpty(absoluteCode))
            {
                return null;
            }

            // Same two-step lookup as GetElementFactoryByAbsoluteCode: created objects first, then
            // a store query, then an in-memory re-check, applied to table rows.
            IReadOnlyCollection<ElementFactoryTableRowData> objs = _objectManager.GetCreatedObjects(
                (ElementFactoryTableRowData t) =>
                    {
                        return t.AbsoluteCode == absoluteCode;
                    });
            if (objs.Any())
            {
                return ModelObjectsFactory.CreateElementFactoryTableRow(objs.First());
            }

            IEnumerable<ElementFactoryTableRowData> ts = _objectManager.Select(typeof(ElementFactoryTableRowData)).
                Where(typeof(ElementFactoryTableRowData), nameof(ElementFactoryTableRowData.AbsoluteCode), Engine.Common.Search.ComparisonMethod.Equal,
                    absoluteCode).Execute<ElementFactoryTableRowData>();
            return this.ModelObjectsFactory.CreateElementFactoryTableRow(ts.FirstOrDefault(
                t =>
                    {
                        return t.AbsoluteCode == absoluteCode;
                    }));
        }
    }
}
