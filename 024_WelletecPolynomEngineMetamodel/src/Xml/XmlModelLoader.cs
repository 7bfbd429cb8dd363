/*
 * Public entry point that reads the model header once, picks a version-specific loader from it,
 * and forwards Load to that loader after a null check.
 */
using System;
using System.Xml;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;

namespace Welletec.Polynom.Engine.Metamodel.Xml
{
	public class XmlModelLoader : IModelLoader
	{
		private readonly BaseXmlModelLoader _loader;
		private readonly ModelInfo _modelInfo;
		
		public XmlModelLoader(string xmlData)
		{
			_modelInfo = new ModelInfo(xmlData);

			// Only version "1.0" is supported; a missing version (null) or any other value throws
			// ArgumentException before any loading starts.
			if (_modelInfo.Version == "1.0")
				_loader = new XmlModelLoader10(xmlData);
			else
				throw new ArgumentException(ErrorStrings.LoadUnknownVersion);
		}

		public ModelInfo ModelInfo => _modelInfo;

		public IPureCollection<string> Warnings { get; set; }

		public void Load(IModel model)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			
			// The chosen loader was built from the same XML text that ModelInfo parsed.
			_loader.Load(model);
		}
	}
}
