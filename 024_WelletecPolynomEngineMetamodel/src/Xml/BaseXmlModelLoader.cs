/*
 * Base for XML model loaders that holds the reader and target model set by subclasses, and
 * resolves element ids first in the current model, then through its model manager. The constructor
 * fills parallel lists of ElementKind names and values, so one index pairs a name with its enum
 * value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Xml
{
	internal abstract class BaseXmlModelLoader : IModelLoader
	{
		protected readonly List<string> ElementsNames;
		protected readonly List<ElementKind> ElementsValues;
		
		protected XmlReader Rd;
		protected IModel Model;

		public abstract void Load(IModel model);
		
		public ModelInfo ModelInfo { get; }
		
		protected IModelElement GetModelElement(Guid id)
		{
			// A null from the local lookup falls back to the manager, which is passed this model.
			return Model.GetModelElement(id) ?? Model.ModelManager.GetModelElement(id, Model);
		}

		protected BaseXmlModelLoader()
		{
			var names = Enum.GetNames(typeof(ElementKind));
			ElementsNames = new List<string>(names.Length);

			foreach (var elemInfo in names)
				ElementsNames.Add(elemInfo);

			var values = (ElementKind[])Enum.GetValues(typeof(ElementKind));
			ElementsValues = new List<ElementKind>(values.Length);

			foreach (var elemInfo in values)
				ElementsValues.Add(elemInfo);
		}
	}
}
