/*
 * Carries ModelInfo and fills a given model in Load.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IModelLoader
{
   ModelInfo ModelInfo { get; }
   void Load(IModel model);
}
