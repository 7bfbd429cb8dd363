/*
 * Keeps one model manager per source hash in a static dictionary, returning the stored instance
 * when a hash repeats and otherwise building, storing and returning a new one.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel
{
	public static class ModelManagerFactory
	{
		private static readonly Dictionary<Guid, IModelManager> ModelManagers = new Dictionary<Guid, IModelManager>();

		public static IModelManager Create(IModelSource modelSource, bool autoloadAllModels = false)
		{
			// autoloadAllModels only takes effect on the first call for a hash; later calls return
			// the earlier manager unchanged.
			if (ModelManagers.TryGetValue(modelSource.Hash, out var modelManager))
				return modelManager;

			modelManager = new ModelManager(modelSource, autoloadAllModels);
			ModelManagers.Add(modelSource.Hash, modelManager);
			return modelManager;
		}
	}
}
